using System.Collections.Generic;
using System.Linq;

namespace BIT.Core.Domain.Fem
{
    public class FemSectionList : List<IFemSection>
    {
        public FemSectionList()
        {
        }

        public FemSectionList(IEnumerable<IFemSection> sections) : base(sections)
        {
        }

        /// <summary>
        /// With addIfExist false an existing section of the same stiffness is returned instead of a
        /// new one.
        /// </summary>
        public IFemSection Add(double e, double nu, double f, double ixx, double iyy, double izz, bool addIfExist)
        {
            var section = new FemSection(e, nu, f, ixx, iyy, izz);
            var existing = addIfExist ? null : this.FirstOrDefault(s => s.Equals(section));
            if (existing != null)
                return existing;
            Add(section);
            return section;
        }
    }
}
