/*
 * Pops a shift and a count, then rotates the count items beneath them and pushes them back. A
 * positive shift moves items toward the top, and the top item wraps to the bottom. With a b c on
 * the stack (c on top), count 3 and shift 1, the stack becomes c a b, with b on top.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

class RollOperator : InstructionBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object shiftOperand = stack.Pop();
        object countOperand = stack.Pop();
        // Each operand must box an int or a double; any other type throws InvalidCastException.
        int shift = shiftOperand is int ? (int)shiftOperand : (int)(double)shiftOperand;
        int count = countOperand is int ? (int)countOperand : (int)(double)countOperand;
        // On a negative count or too few items, the shift and count already popped are not pushed
        // back.
        if (count < 0 || stack.Count < count)
        {
            throw new ArgumentException(PdfNamedAction.b("", 5));
        }

        object[] operands = new object[count + 2];
        // Filling from the end puts the deepest popped item at index 0.
        for (int index = count - 1; index >= 0; index--)
        {
            operands[index] = stack.Pop();
        }
        operands[count] = count;
        operands[count + 1] = shift;
        object countValue = operands[operands.Length - 2];
        object shiftValue = operands[operands.Length - 1];
        shift = shiftValue is int ? (int)shiftValue : (int)(double)shiftValue;
        count = countValue is int ? (int)countValue : (int)(double)countValue;
        // C# % keeps the sign, so shift -4 with count 3 becomes -1, one step toward the bottom;
        // count 0 forces shift 0 and nothing is pushed back.
        shift = count > 0 ? shift % count : 0;

        object[] items = new object[count];
        for (int index = 0; index < count; index++)
        {
            items[index] = operands[index];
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
            stack.Push(item);
        }
    }
}
