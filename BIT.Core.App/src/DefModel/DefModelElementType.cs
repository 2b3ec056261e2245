/*
 * Lists the element kinds that DefModel distinguishes: concrete, reinforcement with and without a
 * yield line, prestress and cloth.
 */
using System;
using BIT.Core.Domain.Sections;
using static BIT.Core.Domain.Sections.SectionDefinition;
using BIT.Core.Domain.Fem;

namespace BIT.Core.App.DefModel
{
    [Flags]
    public enum DefModelElementType
    {
        Concrete,
        ReinforcementYieldLine,
        ReinforcementNoYieldLine,
        Prestress,
        Cloth
    }
}
