/*
 * Rotates the top n stack items by a signed number of places, with n and the shift taken from the
 * two topmost values.
 */
using System;
using System.Collections.Generic;

internal class RollOperator : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        int messageId = 4;
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        // Either operand may be an int or a double; a double is truncated, so 2.9 becomes 2.
        int shift = (shiftValue is int) ? (int)shiftValue : (int)(double)shiftValue;
        int count = (countValue is int) ? (int)countValue : (int)(double)countValue;
        if (stack.Count < count)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }

        object[] operands = new object[count + 2];
        // Filling from the end puts the topmost item at count - 1, so the items keep bottom-to-top
        // order.
        for (int i = count - 1; i >= 0; i--)
        {
            operands[i] = stack.Pop();
        }
        operands[count] = count;
        operands[count + 1] = shift;
        object storedCount = operands[operands.Length - 2];
        object storedShift = operands[operands.Length - 1];
        shift = (storedShift is int) ? (int)storedShift : (int)(double)storedShift;
        count = (storedCount is int) ? (int)storedCount : (int)(double)storedCount;

        object[] items = new object[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = operands[i];
        }

        // Each positive step moves the top item to the bottom. With a b c (c on top), count 3 and
        // shift 1, the result is c a b, leaving b on top. A shift of -1 gives b c a. The shift is
        // not reduced modulo count.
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

        // Pushing in array order puts items[count - 1] back on top.
        foreach (object item in items)
        {
            stack.Push(item);
        }
    }

    public RollOperator()
    {
    }
}
