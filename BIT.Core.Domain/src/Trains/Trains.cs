// Named only by using directives; it holds no types yet.
namespace BIT.Core.Domain.Trains
{
}
