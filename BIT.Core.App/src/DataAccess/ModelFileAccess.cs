/*
 * Reads and writes objects of one type as DataContract XML files. Reading returns the default
 * value when the file is absent and raises the XML reader quotas to their maximum so large models
 * load.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace BIT.Core.App.DataAccess
{
    public static class ModelFileAccess<T>
    {
        public static T ReadDataContractModel(string fileName)
        {
            if (!File.Exists(fileName)) return default;
            var serializer = new DataContractSerializer(typeof(T));
            FileStream readStream = new FileStream(fileName, FileMode.Open);
            try
            {
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(readStream, XmlDictionaryReaderQuotas.Max))
                {
                    return (T)serializer.ReadObject(reader);
                }
            }
            finally
            {
                // The stream is opened outside the using, so it is closed here as well, which
                // releases the file even when deserialization throws.
                readStream.Close();
            }
        }

        public static void WriteDataContractModel(T model, string fileName)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            // FileMode.Create overwrites an existing file.
            var writeStream = new FileStream(fileName, FileMode.Create);
            try
            {
                using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateTextWriter(writeStream))
                {
                    serializer.WriteObject(writer, model);
                    return;
                }

            }
            finally
            {
                writeStream.Close();
            }
        }
    }
}
