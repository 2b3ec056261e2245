/*
 * Calls the action once for each index combination of a non-empty array of any rank, passing one
 * shared index array that each step overwrites.
 */
using System;

namespace BIT.Core.Domain;

public static class ArrayExtensions {
    public static void ForEach(this Array array, Action<Array, int[]> action) {
        if (array.LongLength == 0) {
            return;
        }

        ArrayTraverse walker = new ArrayTraverse(array);
        do {
            action(array, walker.Position);
        } while (walker.Step());
    }
}
