/*
 * Rolls the operand stack: pops a shift and a count, rotates the top count items by the shift and
 * pushes them back. Positive shifts move items toward the top, negative ones toward the bottom.
 */
using System;
using System.Collections.Generic;

internal class RollOperator : OperationBase, IOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        // Operands may be int or double; doubles are truncated, and other types fail the cast.
        int shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        int count = countValue is int ? (int)countValue : (int)(double)countValue;
        // count may be 0 but not exceed the items left after both operands are popped.
        if (count < 0 || stack.Count < count)
        {
            throw new ArgumentException("rangecheck");
        }

        if (count > 0)
        {
            // C# % keeps the sign, so shift -5 with count 3 becomes -2.
            shift %= count;
        }
        else
        {
            shift = 0;
        }

        object[] items = new object[count];
        for (int i = count - 1; i >= 0; i--)
        {
            items[i] = stack.Pop();
        }

        if (shift < 0)
        {
            for (int steps = Math.Abs(shift); steps > 0; steps--)
            {
                object first = items[0];
                for (int j = 0; j < count - 1; j++)
                {
                    items[j] = items[j + 1];
                }
                items[count - 1] = first;
            }
        }
        else
        {
            // For example, a b c with shift 1 becomes c a b, leaving b on top.
            while (shift > 0)
            {
                object last = items[count - 1];
                for (int j = count - 1; j >= 1; j--)
                {
                    items[j] = items[j - 1];
                }
                items[0] = last;
                shift--;
            }
        }

        for (int k = 0; k < items.Length; k++)
        {
            stack.Push(items[k]);
        }
    }
}
