/*
 * Performs a roll on an operand stack: it pops a shift and a count, takes the top count items,
 * rotates them cyclically by the shift and pushes them back. Boxed ints are used as they are, and
 * boxed doubles are truncated toward zero.
 */
using System;
using System.Collections.Generic;

internal class StackRollOperator : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();

        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;

        // A count equal to the remaining depth is allowed; a negative or deeper count throws
        // before any items are popped.
        if (count < 0 || stack.Count < count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }

        object[] frame = new object[count + 2];
        // Filling from the end keeps bottom-to-top order, so frame[0] holds the deepest rolled
        // item.
        for (int index = count - 1; index >= 0; index--)
        {
            frame[index] = stack.Pop();
        }

        frame[count] = (object)count;
        frame[count + 1] = (object)shift;
        object savedCount = frame[frame.Length - 2];
        object savedShift = frame[frame.Length - 1];

        shift = savedShift is int ? (int)savedShift : (int)(double)savedShift;
        count = savedCount is int ? (int)savedCount : (int)(double)savedCount;

        if (count > 0)
        {
            // The C# remainder keeps the sign, so -4 % 3 gives -1 and the direction is preserved.
            shift %= count;
        }
        else
        {
            shift = 0;
        }

        object[] values = new object[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = frame[index];
        }

        if (shift >= 0)
        {
            // Each pass moves the topmost item to the bottom: a, b, c with c on top and shift 1
            // becomes c, a, b.
            while (shift > 0)
            {
                object last = values[count - 1];
                for (int index = count - 1; index >= 1; index--)
                {
                    values[index] = values[index - 1];
                }
                values[0] = last;
                shift--;
            }
        }
        else
        {
            int steps = Math.Abs(shift);
            while (steps > 0)
            {
                object first = values[0];
                for (int index = 0; index < count - 1; index++)
                {
                    values[index] = values[index + 1];
                }
                values[count - 1] = first;
                steps--;
            }
        }

        for (int index = 0; index < values.Length; index++)
        {
            stack.Push(values[index]);
        }
    }
}
