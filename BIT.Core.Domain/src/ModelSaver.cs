/*
 * Saves and loads a model of type T as XML or JSON files, and writes sequences of rows as
 * delimited text. The XML path writes UTF-8 without a byte order mark and puts its own declaration
 * in place of the writer's. JSON saving uses the shared options below, while JSON loading uses the
 * serializer's defaults. Each method opens and closes its own file, so calls share no state beyond
 * the two static option objects.
 */
using System;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace BIT.Core.Domain;

    public class ModelSaver<T> {
        /// <summary>
        /// The writer's own declaration is omitted so that XmlSerializeObject can write one without
        /// an encoding attribute; output is indented.
        /// </summary>
        public static XmlWriterSettings ModelSaverXmlOptions = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };
        /// <summary>
        /// Only null members are omitted (loading leaves them as the model initializes them), so 0
        /// and false come back as saved; Latin and Cyrillic text is written unescaped.
        /// </summary>
        public static JsonSerializerOptions ModelSaverJsonOptions = new JsonSerializerOptions {
            WriteIndented = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic)
        };

        public static void XmlSerializeObject(T data, string fileName) {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = File.Create(fileName)) {
                using (var sw = new StreamWriter(stream, new UTF8Encoding(false))) {
                    using (var xw = XmlWriter.Create(sw, ModelSaverXmlOptions)) {
                        // Written raw before Serialize so that it is the first line of the file,
                        // ahead of the root element.
                        xw.WriteRaw("<?xml version=\"1.0\"?>\n");
                        serializer.Serialize(xw, data);
                    }
                }
            }
        }

        /// <summary>
        /// File.OpenRead throws when the file is missing, and Deserialize throws when the XML does
        /// not match T.
        /// </summary>
        public static T XmlDeserializeObject(string fileName) {
            T result;
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = File.OpenRead(fileName)) {
                result = (T)serializer.Deserialize(stream);
            }

            return result;
        }

        /// <summary>
        /// The existence check raises FileNotFoundException with its own message. The whole file is
        /// read into a string and deserialized with default options; nothing here awaits, so the
        /// task completes synchronously.
        /// </summary>
        public static async Task<T> JsonDeserializeObject(string fileName) {
            if (File.Exists(fileName)) {
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                    using (StreamReader sr = new StreamReader(fileStream)) {
                        return JsonSerializer.Deserialize<T>(sr.ReadToEnd());
                    }
                }
            }
            else {
                throw new FileNotFoundException("Файл проекта не найден.", fileName);
            }
        }

        public static async Task JsonSerializeObject(T model, string fileName) {
            // Create truncates an existing file, so a shorter save leaves no trailing content from
            // an older, longer one.
            var fileMode = File.Exists(fileName) ? FileMode.Create : FileMode.CreateNew;
            FileAccess fileAccess = FileAccess.ReadWrite;
            using (var fileStream = new FileStream(fileName, fileMode, fileAccess)) {
                await JsonSerializer.SerializeAsync(fileStream, model, ModelSaverJsonOptions);
                await fileStream.FlushAsync();
                fileStream.Close();
            }
        }

        /// <summary>
        /// Writes each inner sequence as one line by joining its items' ToString text with the
        /// separator, e.g. 1, 2, 3 becomes "1;2;3". Separators or line breaks inside items are not
        /// quoted, and an existing file is overwritten.
        /// </summary>
        public static async Task ExportToTextFileAsync(string fileName, System.Collections.Generic.IEnumerable<System.Collections.Generic.IEnumerable<T>> data, string separator = ";") {
            using (var writer = new StreamWriter(fileName, false, Encoding.Default)) {
                foreach (var row in data) {
                    var rowStr = string.Join(separator, row);
                    await writer.WriteLineAsync(rowStr);
                }
            }
        }
    }
