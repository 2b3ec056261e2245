using BIT.Sec.Domain.Models;
using BIT.Sec.Domain.Services;
using System;
using System.Threading.Tasks;

namespace BIT.Sec.Domain
{
    /// <summary>
    /// Data service over one model file; the file name may be set after construction through
    /// SetFileName.
    /// </summary>
    public class SecFileDataService : ISecDataService, IDisposable
    {
        public SecFileDataService()
        {
        }
        public SecFileDataService(string fileName)
        {
            SetFileName(fileName);
        }
        public void SetFileName(string fileName)
        {
            FileName = fileName;
        }
        public void Dispose()
        {
        }

        public SecAssembly ReadModel()
        {
            // Checked first so a missing file is reported by name before any load is attempted.
            if (!System.IO.File.Exists(FileName))
                throw new System.IO.FileNotFoundException(FileName);
            // Blocks on the async load, so this synchronous call waits until the whole file is
            // read; a load error is thrown as it is, not wrapped.
            return SecSaver.LoadFromJsonAsync(FileName).GetAwaiter().GetResult();
        }
        public async Task WriteModelData(SecAssembly model)
        {
            await SecSaver.SaveToJsonAsync(model, FileName);
        }
        public string GetDataDescription()
        {
            return FileName;
        }
        /// <summary>
        /// Reports only whether the file exists, not whether its content can be loaded.
        /// </summary>
        public bool IsCorrectData()
        {
            return System.IO.File.Exists(FileName);
        }

        public string FileName { get; private set; }
    }
}
