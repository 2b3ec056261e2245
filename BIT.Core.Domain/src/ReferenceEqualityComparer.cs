/*
 * Compares objects by identity only, ignoring Equals overrides. Hashes come from
 * RuntimeHelpers.GetHashCode, which likewise ignores GetHashCode overrides, and null hashes to 0.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BIT.Core.Domain;

public class ReferenceEqualityComparer : EqualityComparer<object> {
    public override bool Equals(object x, object y) {
        return ReferenceEquals(x, y);
    }

    public override int GetHashCode(object obj) {
        if (obj == null) {
            return 0;
        } else {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
