/*
 * Saves an object of type T to a file as DataContract XML and reads it back, with a new serializer
 * built on each call.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace BIT.Core.UI.DataAccess;

public static class ModelFileAccess<T>
{
    public static T? ReadDataContractModel(string fileName)
    {
        // A missing file gives default, which is null for reference types, instead of throwing.
        if (!File.Exists(fileName)) return default;

        DataContractSerializer serializer = new(typeof(T));

        FileStream fileStream = new(fileName, FileMode.Open);

        try
        {
            using XmlDictionaryReader dictionaryReader = XmlDictionaryReader.CreateTextReader(fileStream, XmlDictionaryReaderQuotas.Max);
            return (T?)serializer.ReadObject(dictionaryReader);
        }
        finally
        {
            // Closing here frees the file even if deserialization throws.
            fileStream.Close();
        }
    }

    public static void WriteDataContractModel(T model, string fileName)
    {
        DataContractSerializer serializer = new(typeof(T));

        // Create truncates any existing file, so the whole model is rewritten.
        FileStream fileStream = new(fileName, FileMode.Create);

        try
        {
            using XmlDictionaryWriter dictionaryWriter = XmlDictionaryWriter.CreateTextWriter(fileStream);

            serializer.WriteObject(dictionaryWriter, model);
        }
        finally
        {
            fileStream.Close();
        }
    }
}
