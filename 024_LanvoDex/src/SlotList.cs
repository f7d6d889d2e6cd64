/*
 * Maps indexes 1 through 48 to CategoryDataSet slots, where reading an empty slot falls back to
 * the nearest filled slot below it.
 */
using System;
using LanvoDex.Actions;

internal class SlotList {
    private readonly CategoryDataSet[] slots = new CategoryDataSet[49];

    internal CategoryDataSet this[int A_0] {
        get {
            ValidateIndex(A_0);
            CategoryDataSet result = null;
            int index = A_0;
            // E.g. only slot 3 set: [7] returns slot 3, [2] returns null; slot 0 is never read.
            while (index >= 1 && result == null) {
                result = slots[index];
                index--;
            }
            return result;
        }
        set {
            ValidateIndex(A_0);
            slots[A_0] = value;
        }
    }

    private static void ValidateIndex(int A_0) {
        if (A_0 < 1 || A_0 > 48) {
            throw new ArgumentException(PdfNamedAction.b("", 17));
        }
    }
}
