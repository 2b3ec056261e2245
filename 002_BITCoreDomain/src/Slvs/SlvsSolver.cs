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
            var result = SlvsResultType.Ok;
            var param = ToNative(definition.Params);
            var entity = ToNative(definition.Entities);
            var constraint = ToNative(definition.Constraints);
            var failed = Marshal.AllocHGlobal(sizeof(uint) * Math.Max(definition.Constraints.Count, 1));
            try
            {
                foreach (var group in groups)
                {
                    var sys = new Slvs_System
                    {
                        param = param, @params = definition.Params.Count,
                        entity = entity, entities = definition.Entities.Count,
                        constraint = constraint, constraints = definition.Constraints.Count,
                        dragged = dragged, calculateFaileds = 1,
                        failed = failed, faileds = definition.Constraints.Count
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
