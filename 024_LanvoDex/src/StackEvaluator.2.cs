/*
 * Rotates the top items of an operand stack: it pops a shift and a count, takes the next count
 * items, rotates them by shift positions and pushes them back. Shift and count may be int or
 * double; doubles are truncated.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Actions;

internal class StackEvaluator : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        int stringKey = 14;
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        int shift = (shiftValue is int) ? (int)shiftValue : (int)(double)shiftValue;
        int count = (countValue is int) ? (int)countValue : (int)(double)countValue;
        // Checked after the two operands are popped, so count is compared with the items beneath
        // them.
        if (stack.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.Decrypt("弰怲攴娶堸稺䉼瘾用䥂攄", stringKey));
        }

        object[] operands = new object[count + 2];
        for (int index = count - 1; index >= 0; index--)
        {
            operands[index] = stack.Pop();
        }
        operands[count] = count;
        operands[count + 1] = shift;

        object[] values = new object[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = operands[index];
        }

        // Each positive step moves the topmost item to the bottom of the group: a, b, c (c on top)
        // with count 3 and shift 1 become c, a, b; a negative shift rotates the other way, giving
        // b, c, a.
        if (shift >= 0)
        {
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
            for (int remaining = Math.Abs(shift); remaining > 0; remaining--)
            {
                object first = values[0];
                for (int index = 0; index < count - 1; index++)
                {
                    values[index] = values[index + 1];
                }
                values[count - 1] = first;
            }
        }

        foreach (object value in values)
        {
            stack.Push(value);
        }
    }
}
