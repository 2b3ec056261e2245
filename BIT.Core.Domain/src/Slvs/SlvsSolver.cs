using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BIT.Core.Domain.Slvs
{
    /// <summary>
    /// Solves definitions with libslvs. Each definition numbers its handles from 1, so each is
    /// solved as a system of its own, group by group in ascending order; the solved values are
    /// written back into the definition's Params only when all its groups are solved.
    /// </summary>
    public class SlvsSolver
    {
        private readonly List<ISlvsDefinition> _definitions = new List<ISlvsDefinition>();
        private readonly List<uint> _faileds = new List<uint>();
        private SlvsResultType _result = SlvsResultType.Ok;

        public void AddDefinition(ISlvsDefinition definition) => _definitions.Add(definition);

        /// <summary>
        /// The dragged parameters are handles in dragDefinition, and are used for it alone.
        /// </summary>
        public void Solve(ISlvsDefinition dragDefinition, uint drag0 = 0, uint drag1 = 0, uint drag2 = 0, uint drag3 = 0)
        {
            _result = SlvsResultType.Ok;
            _faileds.Clear();
            foreach (var definition in _definitions)
            {
                var dragged = definition == dragDefinition ? new[] { drag0, drag1, drag2, drag3 } : new uint[4];
                var result = Solve(definition, dragged);
                if (result > _result)
                    _result = result;
            }
        }

        /// <summary>
        /// The worst result of the last Solve.
        /// </summary>
        public SlvsResultType GetResult() => _result;

        public IEnumerable<ISlvsDefinition> GetNewData() => _definitions;

        /// <summary>
        /// The handles of the constraints that kept the last Solve from succeeding.
        /// </summary>
        public List<uint> GetFaileds() => _faileds;

        private SlvsResultType Solve(ISlvsDefinition definition, uint[] dragged)
        {
            var groups = definition.Params.Select(p => p.group)
                .Concat(definition.Entities.Select(e => e.group))
                .Concat(definition.Constraints.Select(c => c.group))
                .Distinct().OrderBy(g => g);
            var parameters = new List<Slvs_Param>(definition.Params);
            var entities = new List<Slvs_Entity>(definition.Entities);
            var constraints = new List<Slvs_Constraint>(definition.Constraints);
            if (entities.Any(e => e.type == Slvs.SLVS_E_POINT_IN_2D && e.wrkpl == 0))
                AddPlaneXY(parameters, entities, constraints);
            var result = SlvsResultType.Ok;
            var param = ToNative(parameters);
            var entity = ToNative(entities);
            var constraint = ToNative(constraints);
            var failed = Marshal.AllocHGlobal(sizeof(uint) * Math.Max(constraints.Count, 1));
            try
            {
                foreach (var group in groups)
                {
                    var sys = new Slvs_System
                    {
                        param = param, @params = parameters.Count,
                        entity = entity, entities = entities.Count,
                        constraint = constraint, constraints = constraints.Count,
                        dragged = dragged, calculateFaileds = 1,
                        failed = failed, faileds = constraints.Count
                    };
                    Slvs.Slvs_Solve(ref sys, group);
                    result = (SlvsResultType)sys.result;
                    if (result != SlvsResultType.Ok)
                    {
                        for (int i = 0; i < sys.faileds; i++)
                            _faileds.Add((uint)Marshal.ReadInt32(failed, i * sizeof(uint)));
                        return result;
                    }
                }
                int size = Marshal.SizeOf<Slvs_Param>();
                for (int i = 0; i < definition.Params.Count; i++)
                    definition.Params[i] = Marshal.PtrToStructure<Slvs_Param>(param + i * size);
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(param);
                Marshal.FreeHGlobal(entity);
                Marshal.FreeHGlobal(constraint);
                Marshal.FreeHGlobal(failed);
            }
        }

        /// <summary>
        /// libslvs has no 2-D point free in 3d, so a definition whose 2-D points take workplane 0 is
        /// a sketch in the XY plane. That plane is added under handles of its own, in a group that
        /// is never solved, and stands for workplane 0 and for normal 0 of circles and arcs.
        /// </summary>
        private static void AddPlaneXY(List<Slvs_Param> parameters, List<Slvs_Entity> entities, List<Slvs_Constraint> constraints)
        {
            const uint h = uint.MaxValue - 7, group = uint.MaxValue;
            var plane = new Slvs(null);
            for (uint i = 0; i < 7; i++)
                plane.AddParam(h + i, group, i == 3 ? 1 : 0);
            plane.AddPoint3d(h, group, h, h + 1, h + 2);
            plane.AddNormal3d(h + 1, group, h + 3, h + 4, h + 5, h + 6);
            plane.AddWorkplane(h + 2, group, h, h + 1);
            for (int i = 0; i < entities.Count; i++)
            {
                var e = entities[i];
                if (e.type == Slvs.SLVS_E_POINT_IN_3D || e.type == Slvs.SLVS_E_NORMAL_IN_3D || e.type == Slvs.SLVS_E_WORKPLANE)
                    continue;
                if (e.wrkpl == 0)
                    e.wrkpl = h + 2;
                if (e.normal == 0 && (e.type == Slvs.SLVS_E_CIRCLE || e.type == Slvs.SLVS_E_ARC_OF_CIRCLE))
                    e.normal = h + 1;
                entities[i] = e;
            }
            for (int i = 0; i < constraints.Count; i++)
            {
                var c = constraints[i];
                if (c.wrkpl == 0)
                    c.wrkpl = h + 2;
                constraints[i] = c;
            }
            parameters.AddRange(plane.Params);
            entities.AddRange(plane.Entities);
        }

        private static IntPtr ToNative<T>(List<T> items) where T : struct
        {
            int size = Marshal.SizeOf<T>();
            var ptr = Marshal.AllocHGlobal(size * Math.Max(items.Count, 1));
            for (int i = 0; i < items.Count; i++)
                Marshal.StructureToPtr(items[i], ptr + i * size, false);
            return ptr;
        }
    }
}
