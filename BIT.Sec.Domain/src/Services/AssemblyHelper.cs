/*
 * Builds an assembly's section definition from its first profile only, passing the parser and
 * smothness through; a null or empty profile list yields a new default SectionDefinition instead.
 */
using BIT.Core.Domain.Params;
using BIT.Core.Domain.Sections;
using BIT.Sec.Domain.Models;
using System.Linq;

namespace BIT.Sec.Domain.Services
{
    public static class AssemblyHelper
    {
        public static SectionDefinition GetSectionDefinition(this SecAssembly assembly, IParamParser parser,
            int smothness = 64)
        {
            if (assembly.Profiles != null && assembly.Profiles.Count > 0)
            {
                return assembly.Profiles.First().GetSectionDefinition(parser, smothness);
            }
            return new SectionDefinition();
        }
    }
}
