/*
 * Dumps intermediate computation objects to files and reads them back for inspection. Meshes go
 * through the Triangle.NET file processor, FEM matrices through DataContract JSON, and section and
 * solver models through DataContract XML via ModelFileAccess. Every method defaults to a fixed
 * file at the root of drive C, and the XML helpers share one default path, so writes of different
 * types overwrite each other. Each Read must be paired with the Write of the same format and type.
 */
using BIT.Core.Domain.Fem;
using BIT.Core.Domain.Sections;
using System.IO;
using System.Runtime.Serialization.Json;

namespace BIT.Core.App.DataAccess
{
    public static class Debug
    {
        public static void WriteMesh(this TriangleNet.Mesh mesh, string fileName = @"c:\debug.ele")
        {
            TriangleNet.IO.FileProcessor.Write(mesh, fileName);
        }

        public static TriangleNet.Meshing.IMesh ReadMesh(string fileName = @"c:\debug.ele")
        {
            return TriangleNet.IO.FileProcessor.Import(fileName);
        }

        public static void WriteMatrix(this FemMatrix matrix, string fileName = @"c:\debug.json")
        {
            // This goes through the object-typed WriteJson, which serializes by runtime type, so
            // ReadMatrix can read the file back as FemMatrix.
            matrix.WriteJson(fileName);
        }

        public static FemMatrix ReadMatrix(string fileName = @"c:\debug.json")
        {
            return ReadJson<FemMatrix>(fileName);
        }

        public static void WriteSectionDefinition(this SectionDefinition section, string fileName = @"c:\debug.xml")
        {
            ModelFileAccess<SectionDefinition>.WriteDataContractModel(section, fileName);
        }

        /// <summary>
        /// If the file does not exist, this returns the type's default value, because
        /// ModelFileAccess checks for the file first.
        /// </summary>
        public static SectionDefinition ReadSectionDefinition(string fileName = @"c:\debug.xml")
        {
            return ModelFileAccess<SectionDefinition>.ReadDataContractModel(fileName);
        }

        public static void WriteSectionContour(this SectionContour contour, string fileName = @"c:\debug.xml")
        {
            ModelFileAccess<SectionContour>.WriteDataContractModel(contour, fileName);
        }

        public static SectionContour ReadSectionContour(string fileName = @"c:\debug.xml")
        {
            return ModelFileAccess<SectionContour>.ReadDataContractModel(fileName);
        }

        public static void WriteDefModelSolver(this DefModel.DefModelSolver solver, string fileName = @"c:\debug.xml")
        {
            ModelFileAccess<DefModel.DefModelSolver>.WriteDataContractModel(solver, fileName);
        }

        public static DefModel.DefModelSolver ReadDefModelSolver(string fileName = @"c:\debug.xml")
        {
            return ModelFileAccess<DefModel.DefModelSolver>.ReadDataContractModel(fileName);
        }

        public static void WriteJson(this object model, string fileName = @"c:\debug.json")
        {
            // The serializer is built for the runtime type, not object, so the real class's data
            // contract is what gets written.
            var serializer = new DataContractJsonSerializer(model.GetType());
            // FileMode.Create truncates an existing file.
            using (var writer = new FileStream(fileName, FileMode.Create))
            {
                serializer.WriteObject(writer, model);
            }
        }

        public static T ReadJson<T>(string fileName = @"c:\debug.json") where T: class
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            // FileMode.Open throws when the file is missing, unlike the XML readers, which return
            // default.
            using (var reader = new FileStream(fileName, FileMode.Open))
            {
                return (T)serializer.ReadObject(reader);
            }
        }
    }
}
