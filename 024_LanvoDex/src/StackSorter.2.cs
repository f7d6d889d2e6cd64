/*
 * Rotates the top count stack entries by shift positions in place. It pops the shift, then the
 * count, lifts that many items into an array with the deepest first, rotates the array one step
 * per loop pass, and pushes it back in order. A count of zero pops and pushes nothing beyond the
 * two operands.
 */
using System;
using System.Collections.Generic;

internal class StackSorter : StackInstruction, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        int num = 5;
        object shiftValue = A_0.Pop();
        object countValue = A_0.Pop();
        // Either operand may arrive as an int or as a double; a double is truncated toward zero by
        // the cast, so 2.9 becomes 2.
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        // A negative count, or a count larger than the remaining stack, is rejected before
        // anything else is popped.
        if (count < 0 || A_0.Count < count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }

        object[] items = new object[count];
        // Filling from the end makes items[0] the deepest entry and items[count - 1] the former
        // top.
        for (int index = count - 1; index >= 0; index--)
        {
            items[index] = A_0.Pop();
        }

        if (count > 0)
        {
            // C# remainder keeps the sign of the dividend, so a shift of -7 with count 3 becomes
            // -1 and a shift of 7 becomes 1. The count > 0 guard keeps this from dividing by zero.
            shift %= count;
            if (shift >= 0)
            {
                // Each pass moves the top item to the bottom slot and shifts the rest up by one.
                // For example, [a, b, c] with c on top and shift 1 becomes [c, a, b], leaving b on
                // top.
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
                // A negative shift rotates the other way: each pass moves the deepest item to the
                // top slot.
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
        }

        // Pushing in index order puts items[count - 1] back on top.
        for (int index = 0; index < items.Length; index++)
        {
            A_0.Push(items[index]);
        }
    }
}
