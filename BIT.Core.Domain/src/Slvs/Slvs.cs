/*
 * The Slvs class collects the param, entity and constraint structs of one sketch through its Add
 * methods, in call order, and GetData then hands the three lists to the definition given to the
 * constructor. Callers choose every handle, and nothing here checks handles for duplicates or
 * range. Each entity always carries four-slot point and param arrays, filled from the front, with
 * unused slots left as handle 0. The structs use sequential layout so their fields match the C
 * structs of slvs.h when they are copied to unmanaged memory for Slvs_Solve.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BIT.Core.Domain.Slvs
{
    /// <summary>
    /// Collects the parameters, entities and constraints of one sketch in the structs of libslvs
    /// (the SolveSpace constraint solver, slvs.h). Handle 0 as a workplane means free in 3d.
    /// </summary>
    public class Slvs
    {
        /// <summary>
        /// Entity type codes from slvs.h; they travel as plain ints, so they must match the native
        /// library exactly.
        /// </summary>
        internal const int SLVS_E_POINT_IN_3D = 50000;
        internal const int SLVS_E_POINT_IN_2D = 50001;
        internal const int SLVS_E_NORMAL_IN_3D = 60000;
        private const int SLVS_E_NORMAL_IN_2D = 60001;
        private const int SLVS_E_DISTANCE = 70000;
        internal const int SLVS_E_WORKPLANE = 80000;
        private const int SLVS_E_LINE_SEGMENT = 80001;
        internal const int SLVS_E_CIRCLE = 80003;
        internal const int SLVS_E_ARC_OF_CIRCLE = 80004;

        /// <summary>
        /// Written only by GetData; until then the definition keeps whatever lists it already had.
        /// </summary>
        private readonly ISlvsDefinition _definition;

        public List<Slvs_Param> Params { get; } = new List<Slvs_Param>();
        public List<Slvs_Entity> Entities { get; } = new List<Slvs_Entity>();
        public List<Slvs_Constraint> Constraints { get; } = new List<Slvs_Constraint>();

        public Slvs(ISlvsDefinition def)
        {
            _definition = def;
        }

        /// <summary>
        /// Parameters hold the numeric unknowns; entities refer to them by the handle h.
        /// </summary>
        public void AddParam(uint h, uint group, double val)
            => Params.Add(new Slvs_Param { h = h, group = group, val = val });

        /// <summary>
        /// The coordinates are parameter handles u and v, stored in param slots 0 and 1.
        /// </summary>
        public void AddPoint2d(uint h, uint group, uint wrkpl, uint u, uint v)
            => AddEntity(h, group, SLVS_E_POINT_IN_2D, wrkpl, param: new[] { u, v });

        /// <summary>
        /// Workplane 0 makes the point free in 3d; x, y and z fill param slots 0 to 2.
        /// </summary>
        public void AddPoint3d(uint h, uint group, uint x, uint y, uint z)
            => AddEntity(h, group, SLVS_E_POINT_IN_3D, 0, param: new[] { x, y, z });

        /// <summary>
        /// The four quaternion parameter handles fill every param slot.
        /// </summary>
        public void AddNormal3d(uint h, uint group, uint qw, uint qx, uint qy, uint qz)
            => AddEntity(h, group, SLVS_E_NORMAL_IN_3D, 0, param: new[] { qw, qx, qy, qz });

        /// <summary>
        /// Takes its orientation from the workplane, so it has no parameters.
        /// </summary>
        public void AddNormal2d(uint h, uint group, uint wrkpl)
            => AddEntity(h, group, SLVS_E_NORMAL_IN_2D, wrkpl);

        /// <summary>
        /// One parameter handle holds the length; AddCircle passes such an entity as its radius.
        /// </summary>
        public void AddDistance(uint h, uint group, uint wrkpl, uint d)
            => AddEntity(h, group, SLVS_E_DISTANCE, wrkpl, param: new[] { d });

        /// <summary>
        /// The endpoints go into point slots 0 and 1, not into param.
        /// </summary>
        public void AddLineSegment(uint h, uint group, uint wrkpl, uint ptA, uint ptB)
            => AddEntity(h, group, SLVS_E_LINE_SEGMENT, wrkpl, new[] { ptA, ptB });

        /// <summary>
        /// Stored as center, start and end in point slots 0 to 2, whatever order the arguments come
        /// in.
        /// </summary>
        public void AddArcOfCircle(uint h, uint group, uint wrkpl, uint normal, uint center, uint start, uint end)
            => AddEntity(h, group, SLVS_E_ARC_OF_CIRCLE, wrkpl, new[] { center, start, end }, normal);

        /// <summary>
        /// Unlike the arc, normal comes before radius here; the radius is a distance entity handle,
        /// placed in the distance field.
        /// </summary>
        public void AddCircle(uint h, uint group, uint wrkpl, uint center, uint normal, uint radius)
            => AddEntity(h, group, SLVS_E_CIRCLE, wrkpl, new[] { center }, normal, radius);

        /// <summary>
        /// A workplane lies in 3d itself, so its own wrkpl is 0; the origin goes into point slot 0.
        /// </summary>
        public void AddWorkplane(uint h, uint group, uint origin, uint normal)
            => AddEntity(h, group, SLVS_E_WORKPLANE, 0, new[] { origin }, normal);

        /// <summary>
        /// entityC, entityD, other and other2 are left at 0.
        /// </summary>
        public void AddConstraint(uint h, uint group, int type, uint wrkpl, double valA, uint ptA, uint ptB, uint entityA, uint entityB)
            => Constraints.Add(new Slvs_Constraint
            {
                h = h, group = group, type = type, wrkpl = wrkpl, valA = valA,
                ptA = ptA, ptB = ptB, entityA = entityA, entityB = entityB
            });

        /// <summary>
        /// Native call that computes the quaternion for the basis given by the direction vectors u
        /// and v; the values passed by ref are overwritten.
        /// </summary>
        public void MakeQuaternion(double ux, double uy, double uz, double vx, double vy, double vz,
            ref double qw, ref double qx, ref double qy, ref double qz)
            => Slvs_MakeQuaternion(ux, uy, uz, vx, vy, vz, out qw, out qx, out qy, out qz);

        /// <summary>
        /// Hands the collected lists to the definition this was made for, and returns it.
        /// </summary>
        public ISlvsDefinition GetData()
        {
            // The definition receives these list instances, not copies, so later Add calls on this
            // object still show through it.
            _definition.Params = Params;
            _definition.Entities = Entities;
            _definition.Constraints = Constraints;
            return _definition;
        }

        /// <summary>
        /// The point and param arrays are always allocated with four elements, since the by-value
        /// marshalling expects four; a shorter input leaves the trailing slots at handle 0.
        /// </summary>
        private void AddEntity(uint h, uint group, int type, uint wrkpl, uint[] point = null, uint normal = 0, uint distance = 0, uint[] param = null)
        {
            var e = new Slvs_Entity
            {
                h = h, group = group, type = type, wrkpl = wrkpl,
                point = new uint[4], normal = normal, distance = distance, param = new uint[4]
            };
            point?.CopyTo(e.point, 0);
            param?.CopyTo(e.param, 0);
            Entities.Add(e);
        }

        /// <summary>
        /// Native solver entry point; it reads the arrays the system points to for group hg, writes
        /// the solved values back into the param array, and fills the output fields.
        /// </summary>
        [DllImport("slvs")]
        internal static extern void Slvs_Solve(ref Slvs_System sys, uint hg);

        [DllImport("slvs")]
        private static extern void Slvs_MakeQuaternion(double ux, double uy, double uz, double vx, double vy, double vz,
            out double qw, out double qx, out double qy, out double qz);
    }

    /// <summary>
    /// Sequential layout keeps the field order identical to the C struct, so an array of these can
    /// be copied byte for byte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Slvs_Param
    {
        public uint h;
        public uint group;
        public double val;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Slvs_Entity
    {
        public uint h;
        public uint group;
        public int type;
        public uint wrkpl;
        /// <summary>
        /// Marshalled inline as four uints, so the managed array must have four elements, as
        /// AddEntity allocates.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] point;
        public uint normal;
        public uint distance;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] param;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Slvs_Constraint
    {
        public uint h;
        public uint group;
        public int type;
        public uint wrkpl;
        public double valA;
        public uint ptA;
        public uint ptB;
        public uint entityA;
        public uint entityB;
        public uint entityC;
        public uint entityD;
        public int other;
        public int other2;
    }

    /// <summary>
    /// The system passed to Slvs_Solve; the arrays are unmanaged copies made by SlvsSolver.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Slvs_System
    {
        public System.IntPtr param;
        public int @params;
        public System.IntPtr entity;
        public int entities;
        public System.IntPtr constraint;
        public int constraints;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] dragged;
        /// <summary>
        /// When nonzero, the solver writes the handles of failing constraints into failed, limited
        /// by faileds.
        /// </summary>
        public int calculateFaileds;
        public System.IntPtr failed;
        public int faileds;
        /// <summary>
        /// Outputs: dof is the remaining degrees of freedom and result is the solver's status code.
        /// </summary>
        public int dof;
        public int result;
    }
}
