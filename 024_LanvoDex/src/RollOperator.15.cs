/*
 * Pops a shift and a count, then rotates the top count stack items by shift positions. With a, b,
 * c on the stack (c on top), count 3 and shift 1 leave c, a, b with b on top.
 */
using System;
using System.Collections.Generic;

internal class RollOperator : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> buf)
    {
        object shiftValue = buf.Pop();
        object countValue = buf.Pop();
        // Operands may be int or double, and doubles are truncated toward zero; any other type
        // throws InvalidCastException.
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;

        if (count < 0)
        {
            throw new ArgumentException("Invalid roll count");
        }

        if (buf.Count < count)
        {
            throw new ArgumentException("Not enough operands on the stack");
        }

        if (count == 0)
        {
            return;
        }

        // C# remainder keeps the dividend's sign, so shift -4 with count 3 becomes -1 and takes
        // the leftward branch below.
        shift %= count;

        object[] items = new object[count];
        // Filling from the end puts the deepest item at index 0 and the top item at count - 1.
        for (int i = count - 1; i >= 0; i--)
        {
            items[i] = buf.Pop();
        }

        // Each pass moves the top item to the bottom of the window, shifting the others one place
        // up.
        if (shift >= 0)
        {
            while (shift > 0)
            {
                object last = items[count - 1];
                for (int i = count - 1; i >= 1; i--)
                {
                    items[i] = items[i - 1];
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
                for (int i = 0; i < count - 1; i++)
                {
                    items[i] = items[i + 1];
                }
                items[count - 1] = first;
                steps--;
            }
        }

        foreach (object item in items)
        {
            buf.Push(item);
        }
    }
}
