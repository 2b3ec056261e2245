/*
 * Treats two doubles as equal when DoubleService.IsZero accepts their difference with tolerance
 * 1E-6; every value hashes to 0, so hashed collections compare entries by Equals.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain;

public class DoubleEqualityComparer : IEqualityComparer<double> {

    public bool Equals(double x, double y) {
        return DoubleService.IsZero(x - y, 1E-6);
    }

    public int GetHashCode(double obj) {
        return 0;
    }
}
