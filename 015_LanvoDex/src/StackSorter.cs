/*
 * Pops a shift and a count, rotates the top count items by the shift and pushes them back. For
 * example, a b c (top c) with count 3 and shift 1 becomes c a b, so b ends on top.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class StackSorter : ArgumentConverterBase, IStackVisitor
{
    // Methods
    public override void ProcessStack(Stack<object> A_0)
    {
        object shiftValue = A_0.Pop();
        object countValue = A_0.Pop();
        // Both operands must be boxed int or double, and any other boxed type makes the unboxing
        // cast throw.
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        // A negative count, or a count larger than the items left on the stack, is rejected before
        // any item is popped.
        if (count < 0 || A_0.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.b("", 8));
        }

        object[] values = new object[count + 2];
        // Filling from the end keeps stack order, so values[0] holds the deepest popped item.
        for (int index = count - 1; index >= 0; index--)
        {
            values[index] = A_0.Pop();
        }
        values[count] = count;
        values[count + 1] = shift;
        object countEntry = values[values.Length - 2];
        object shiftEntry = values[values.Length - 1];
        shift = shiftEntry is int ? (int)shiftEntry : (int)(double)shiftEntry;
        count = countEntry is int ? (int)countEntry : (int)(double)countEntry;
        // The C# remainder keeps the sign of shift, so shift -4 with count 3 becomes -1, one step
        // left. Count 0 forces shift 0 and pushes nothing.
        shift = count > 0 ? shift % count : 0;

        object[] items = new object[count];
        for (int index = 0; index < count; index++)
        {
            items[index] = values[index];
        }

        if (shift >= 0)
        {
            while (shift > 0)
            {
                object last = items[count - 1];
                for (int index = count - 1; index >= 1; index--)
                {
                    items[index] = items[index - 1];
                }
                items[0] = last;
                shift--;
            }
        }
        else
        {
            int steps = Math.Abs(shift);
            while (steps > 0)
            {
                object first = items[0];
                for (int index = 0; index < count - 1; index++)
                {
                    items[index] = items[index + 1];
                }
                items[count - 1] = first;
                steps--;
            }
        }

        foreach (object item in items)
        {
            A_0.Push(item);
        }
    }
}
