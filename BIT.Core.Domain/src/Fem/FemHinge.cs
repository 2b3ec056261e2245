using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    public class FemHinge : List<FemDirectionType>, IFemHinge
    {
        public static IFemHinge WithoutHinge => new FemHinge();

        /// <summary>Releases the moment about the local y axis (hinged joint of a plate).</summary>
        public static IFemHinge LocalYOnly => new FemHinge { FemDirectionType.YAxis };
    }
}
