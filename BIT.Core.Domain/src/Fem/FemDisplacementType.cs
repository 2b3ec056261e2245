/*
 * Six displacement components, numbered implicitly from 0 to 5.
 */
namespace BIT.Core.Domain.Fem
{
    public enum FemDisplacementType
    {
        DX,

        DY,

        DZ,

        FiX,

        FiY,

        FiZ
    }
}
