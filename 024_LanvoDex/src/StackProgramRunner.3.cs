/*
 * Pops a shift and a count, takes that many further entries into an array, rotates the array, and
 * pushes it back in its original bottom-to-top order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Rotates the top n stack entries by j positions ("roll" operator).
/// </summary>
internal class StackProgramRunner : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> args)
    {
        // The shift is on top and the count beneath it; each must box an int or a double, or the
        // unboxing cast throws.
        object shiftObj = args.Pop();
        object countObj = args.Pop();

        int shift;
        if (shiftObj is int)
            shift = (int)(shiftObj);
        else
            shift = (int)((double)shiftObj);

        int count;
        if (countObj is int)
            count = (int)(countObj);
        else
            count = (int)((double)countObj);

        if (count < 0 || args.Count < count)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));

        object[] values = new object[count];
        for (int i = count - 1; i >= 0; i--)
            values[i] = args.Pop();

        // A zero count returns after consuming both operands, before the remainder by zero below.
        if (count == 0)
            return;

        // The C# remainder keeps the sign, so shift -5 with count 3 becomes -2, meaning two left
        // rotations.
        shift %= count;

        if (shift < 0)
        {
            for (int steps = Math.Abs(shift); steps > 0; steps--)
            {
                object first = values[0];
                for (int d = 0; d < count - 1; d++)
                    values[d] = values[d + 1];
                values[count - 1] = first;
            }
        }
        else
        {
            // Each step moves the top entry to the bottom: a, b, c with c on top becomes c, a, b.
            for (; shift > 0; shift--)
            {
                object last = values[count - 1];
                for (int d = count - 1; d >= 1; d--)
                    values[d] = values[d - 1];
                values[0] = last;
            }
        }

        for (int i = 0; i < values.Length; i++)
        {
            args.Push(values[i]);
        }
    }
}
