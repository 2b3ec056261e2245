using System.Collections.Generic;
using System.Linq;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Nodes in equation order: node i owns the equations i·NDF .. i·NDF + NDF - 1, one per active
    /// freedom degree.
    /// </summary>
    public class FemNodeList : List<IFemNode>
    {
        public FemNodeList()
        {
        }

        public FemNodeList(IEnumerable<IFemNode> nodes) : base(nodes)
        {
        }

        public int TotalFreedomDegrees => EquationCount();

        /// <summary>
        /// Returns a node already standing within FemOptions.Tolerance of the point when addIfExist is
        /// false or NodeSet.Coincidence (coincident nodes allowed) is off; otherwise adds a new node.
        /// </summary>
        public IFemNode Add(double x, double y, double z, IFemSupport support, bool addIfExist)
        {
            if (!addIfExist || !FemOptions.NodeSet.Coincidence)
            {
                var point = new FemPoint(x, y, z);
                var existing = this.FirstOrDefault(nd => FemGeometry.LengthByPoints(nd, point) < FemOptions.Tolerance);
                if (existing != null)
                    return existing;
            }
            var node = new FemNode(x, y, z, support);
            Add(node);
            return node;
        }

        public int EquationCount()
        {
            return Count * FemOptions.NDF;
        }

        public int EquationIndex(IFemNode node)
        {
            return IndexOf(node) * FemOptions.NDF;
        }
    }
}
