// Named only by a using directive in DefModel; it holds no types yet.
namespace BIT.Core.Domain.Mathematics
{
}
