/*
 * Pops a count, then takes that many items below it off the stack in their original order and
 * pushes that block back twice.
 */
using System;
using System.Collections.Generic;

internal class StackSorter : StackOperation, IStackOperator {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0) {
        object top = A_0.Pop();
        int count;
        // A double count is truncated toward zero by the cast.
        if (top is int) {
            count = (int)top;
        } else {
            count = (int)(double)top;
        }
        if (A_0.Count < count) {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("7u\u0008n1t*:o\u0015y)d2k1{`#ss\u000fr2x;:j\u0018,", 8));
        }
        Object[] objectArray1 = new Object[count + 1];
        // Filling from the end keeps stack order: with b, c on top and a count of 2, the array
        // holds b, c.
        for (int i = count - 1; i >= 0; i--) {
            objectArray1[i] = A_0.Pop();
        }
        objectArray1[count] = count;
        int size = (int)objectArray1[count];
        // Each item goes in twice, so b, c is pushed back as b, c, b, c.
        Object[] objectArray2 = new Object[size * 2];
        for (int j = 0; j < size; j++) {
            objectArray2[j] = objectArray1[j];
            objectArray2[size + j] = objectArray1[j];
        }
        Object[] objectArray3 = objectArray2;
        for (int k = 0; k < objectArray3.Length; k++) {
            Object obj = objectArray3[k];
            A_0.Push(obj);
        }
    }
    public StackSorter() {}
}
