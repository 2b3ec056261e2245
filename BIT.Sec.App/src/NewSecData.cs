/*
 * Implements ISecDataService with no backing store: reading yields a fresh empty SecAssembly,
 * writing and disposal do nothing, the description falls back to ToString, and the data always
 * reports itself correct.
 */
using BIT.Sec.Domain;
using BIT.Sec.Domain.Models;
using System.Threading.Tasks;

namespace BIT.Sec.App
{
    public class NewSecData : ISecDataService
    {
        public void Dispose()
        {
        }

        public string GetDataDescription()
        {
            return ToString();
        }

        public SecAssembly ReadModel()
        {
            return new SecAssembly();
        }

        public async Task WriteModelData(SecAssembly model)
        {
        }

        public bool IsCorrectData()
        {
            return true;
        }
    }
}
