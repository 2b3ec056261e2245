/*
 * Names five parts of a message, numbered implicitly from 0 to 4.
 */
namespace BIT.Core.Domain.Fem
{
    public enum FemMessageContent
    {
        Code,

        Time,

        Type,

        Content,

        Advice
    }
}
