/*
 * Three mutable components; Mult scales all of them in place, e.g. (2, 4, 6) times 0.5 gives (1,
 * 2, 3). Being a struct, calling Mult on a copy leaves the original unchanged.
 */
namespace BIT.Core.Domain.DefModel
{
    public struct Strength
    {
        public double Mx { get; set; }

        public double My { get; set; }

        public double N { get; set; }

        public Strength(double _Mx, double _My, double _N)
        {
            Mx = _Mx;
            My = _My;
            N = _N;
        }

        public void Mult(double k)
        {
            Mx*= k;
            My*= k;
            N*= k;
        }

    }
}
