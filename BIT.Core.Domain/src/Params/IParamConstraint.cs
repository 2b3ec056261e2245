/*
 * Declares an interface that adds nothing to IParamBase.
 */
namespace BIT.Core.Domain.Params;

public interface IParamConstraint : IParamBase
{
}
