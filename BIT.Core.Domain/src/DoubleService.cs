using System;

namespace BIT.Core.Domain;

/// <summary>
/// Comparisons of doubles within an absolute tolerance.
/// </summary>
public static class DoubleService
{
    public static bool IsZero(double value, double eps = 1e-9) => Math.Abs(value) < eps;

    public static bool IsEqual(this double a, double b, double eps) => IsZero(a - b, eps);
}
