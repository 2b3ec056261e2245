/*
 * Steps an index vector through every combination of an array's zero-based indices like an
 * odometer: dimension 0 changes fastest, and when it passes its last index it resets while the
 * next dimension advances.
 */
using System;

namespace BIT.Core.Domain;

internal class ArrayTraverse {
    public int[] Position;
    private int[] maxLengths;

    public ArrayTraverse(Array array) {
        maxLengths = new int[array.Rank];
        for (int i = 0; i < array.Rank; ++i) { maxLengths[i] = array.GetLength(i) - 1; }

        Position = new int[array.Rank];
    }

    /// <summary>
    /// Returns false once all dimensions sit at their last index; e.g. for a 2x3 array, (1,0) steps
    /// to (0,1).
    /// </summary>
    public bool Step() {
        for (int i = 0; i < Position.Length; ++i) {
            if (Position[i] < maxLengths[i]) {
                Position[i]++;
                for (int j = 0; j < i; j++) { Position[j] = 0; }
                return true;
            }
        }

        return false;
    }
}
