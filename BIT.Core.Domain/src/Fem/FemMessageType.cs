/*
 * Message severity codes with explicit values, Unknown being the default 0.
 */
namespace BIT.Core.Domain.Fem
{
    public enum FemMessageType
    {
        Unknown = 0,

        Error = 1,

        Warning = 2,

        Information = 3
    }
}
