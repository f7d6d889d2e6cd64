/*
 * Rotates the top items of the stack. It pops a shift and then a count, lifts that many items off,
 * rotates them and pushes them back.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class PostScriptEvaluator : StackInstruction, IStackEvaluator
{
    public override void Execute(Stack<object> A_0)
    {
        object shiftValue = A_0.Pop();
        object countValue = A_0.Pop();
        int shift;
        // Each operand may be a boxed int or double. A double is truncated toward zero, so 2.7
        // gives 2, and any other type fails the cast.
        if (shiftValue is int)
        {
            shift = (int)shiftValue;
        }
        else
        {
            shift = (int)(double)shiftValue;
        }
        int count;
        if (countValue is int)
        {
            count = (int)countValue;
        }
        else
        {
            count = (int)(double)countValue;
        }
        // Both operands are already popped when this throws. A count of 0 is allowed and moves
        // nothing.
        if (count < 0 || A_0.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.Decrypt("\u0012\u0011\u0018\u0004\r\u0006\u001d\u001b\u001b%\u0017\u000e#\u0013\u0017\u0017", 8));
        }
        object[] items = new object[count];
        // Filling from the end keeps bottom-to-top order, so the old top ends up at the last
        // index.
        for (int index = count - 1; index >= 0; index--)
        {
            items[index] = A_0.Pop();
        }
        if (count > 0)
        {
            // C# % keeps the sign of the left operand, so a shift of -4 with a count of 3 becomes
            // -1, which is one left rotation.
            shift %= count;
        }
        else
        {
            shift = 0;
        }
        if (shift >= 0)
        {
            // With a b c on the stack (c on top), count 3 and shift 1, items becomes c a b, which
            // leaves b on top.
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
