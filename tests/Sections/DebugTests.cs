/*
 * Round trips for the debugging dumps. Section definitions, single contours, triangle meshes, FEM
 * matrices and deformation-model solvers are written into a new temporary directory. Each is read
 * back with the Debug readers and compared with its source by values worked out from both, such as
 * areas, moments, a vertex coordinate, a matrix entry or the solved squash load.
 */
using System.IO;
using System.Linq;
using BIT.Core.App.DataAccess;
using BIT.Core.App.DefModel;
using BIT.Core.App.Sections;
using BIT.Core.Domain.DefModel;
using BIT.Core.Domain.Fem;
using BIT.Core.Domain.Sections;
using Xunit;

namespace BIT.Tests.Sections
{
    public class DebugTests
    {
        [Fact]
        public void SectionsMeshMatrixAndSolverRoundTrip()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            var section = DefModelSolverTests.Reinforced();
            section.WriteSectionDefinition(Path.Combine(dir, "section.xml"));
            var read = Debug.ReadSectionDefinition(Path.Combine(dir, "section.xml"));
            Assert.Equal(section.GetA(), read.GetA(), 9);
            Assert.Equal(section.GetIx(), read.GetIx(), 6);
            // Contour 1 is a steel bar from Reinforced, and its yield strength of 400 survives the
            // trip.
            Assert.Equal(400, read[1].Material.Yield_strength);

            new SectionContour(section[1]).WriteSectionContour(Path.Combine(dir, "contour.xml"));
            var contour = Debug.ReadSectionContour(Path.Combine(dir, "contour.xml"));
            Assert.Equal(2, contour.Id);
            // The same file also reads through the data-contract model reader, with its Id of 2
            // kept.
            Assert.Equal(2, BIT.Core.UI.DataAccess.ModelFileAccess<SectionContour>.ReadDataContractModel(Path.Combine(dir, "contour.xml")).Id);
            Assert.Equal(section[1].GetA(), contour.GetA(), 9);

            var mesh = TriangleService.ToMesh(section, 20);
            mesh.WriteMesh(Path.Combine(dir, "mesh.ele"));
            var meshRead = (TriangleNet.Mesh)Debug.ReadMesh(Path.Combine(dir, "mesh.ele"));
            // The meshes are compared triangle by triangle, in order, by the x of each third
            // vertex.
            Assert.Equal(mesh.Triangles.Select(t => t.GetVertex(2).X), meshRead.Triangles.Select(t => t.GetVertex(2).X));

            var matrix = new FemMatrix(2, 3);
            matrix[1, 2] = 7.5;
            matrix.WriteMatrix(Path.Combine(dir, "matrix.json"));
            Assert.Equal(7.5, Debug.ReadMatrix(Path.Combine(dir, "matrix.json"))[1, 2]);

            var solver = DefModelSolverTests.Solver(section, new Stage(new Strength(5e8, 0, 5e6)) { ContoursToAdd = { 1, 2, 3, 4, 5 } });
            // Smallest is filled before writing, so the file carries the mesh contours whose total
            // area is checked below.
            solver.Smallest = solver.GetMeshContours();
            solver.WriteDefModelSolver(Path.Combine(dir, "solver.xml"));
            var solverRead = Debug.ReadDefModelSolver(Path.Combine(dir, "solver.xml"));
            Assert.Equal(solver.Smallest.Sum(s => s.A), solverRead.Smallest.Sum(s => s.A), 6);
            // The solver read back still finds the squash load 3.64e6, within 1%.
            Assert.Equal(3.64e6, solverRead.Solve().BearingCapacity[0].First().X, 3.64e6 * 0.01);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SectionNameItAndRectAndCircleContoursRoundTrip()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            var m = new SectionMaterial();
            // A 4×2 rectangle (area 8) and a circle given as 8 points.
            var section = new SectionDefinition(new ISectionContour[] { new RectSectionContour(m, 0, 0, 4, 2), new CircleSectionContour(m, 5, 0, 1, 8) }) { Name = "Girder", It = 0.25 };
            section.WriteSectionDefinition(Path.Combine(dir, "section.xml"));
            var read = Debug.ReadSectionDefinition(Path.Combine(dir, "section.xml"));
            Assert.Equal(("Girder", 0.25), (read.Name, read.It));
            Assert.Equal(section.GetA(), read.GetA(), 9);
            Assert.Equal(8, ((SectionContour)read[1]).Points.Count);

            ((SectionContour)section[0]).WriteSectionContour(Path.Combine(dir, "rect.xml"));
            var rect = BIT.Core.UI.DataAccess.ModelFileAccess<SectionContour>.ReadDataContractModel(Path.Combine(dir, "rect.xml"));
            rect.Bevel(rect.Points[0], 1, 1);
            // Beveling one corner with legs 1 and 1 cuts off 0.5: 8 − 0.5 = 7.5.
            Assert.Equal(7.5, rect.GetA(), 9);
            Directory.Delete(dir, true);
        }
    }
}
