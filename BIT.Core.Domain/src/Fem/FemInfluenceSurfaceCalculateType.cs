/*
 * Two calculation kinds; Static is an alias sharing Direct's value 0.
 */
namespace BIT.Core.Domain.Fem
{
    public enum FemInfluenceSurfaceCalculateType
    {
        Direct,
        Kinematic,
        Static = Direct
    }
}
