/*
 * Reads and writes a SecAssembly model as XML, synchronously, or as JSON, asynchronously. Each
 * method hands the model and file name straight to the generic ModelSaver for SecAssembly and
 * keeps no state of its own.
 */
using BIT.Core.Domain;
using BIT.Sec.Domain.Models;
using System.Text.Json;
using System.Threading.Tasks;

namespace BIT.Sec.Domain
{
    //https://docs.microsoft.com/en-us/dotnet/standard/serialization/system-text-json-overview
    public static class SecSaver
    {
        public static SecAssembly LoadFromXml(string fileName)
        {
            return ModelSaver<SecAssembly>.XmlDeserializeObject(fileName);
        }

        public static void SaveToXml(SecAssembly model, string fileName)
        {
            ModelSaver<SecAssembly>.XmlSerializeObject(model, fileName);
        }

        public static async Task<SecAssembly> LoadFromJsonAsync(string fileName)
        {
            return await ModelSaver<SecAssembly>.JsonDeserializeObject(fileName);
        }
        /// <summary>
        /// Declared as an extension on SecAssembly, so callers can write
        /// model.SaveToJsonAsync(fileName); the returned task completes when ModelSaver's write
        /// does.
        /// </summary>
        public static async Task SaveToJsonAsync(this SecAssembly model, string fileName)
        {
            await ModelSaver<SecAssembly>.JsonSerializeObject(model, fileName);
        }
        /// <summary>
        /// Not used by SaveToJsonAsync, which writes with ModelSaver's own options; the field is
        /// public and can be replaced.
        /// </summary>
        public static JsonSerializerOptions SecSaverJsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true
        };
    }
}
