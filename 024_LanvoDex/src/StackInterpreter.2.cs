/*
 * Performs a roll on an operand stack. It pops a shift and then a count, rotates the top count
 * items by the shift, and pushes them back bottom to top. With a, b, c on the stack (c on top),
 * count 3 and shift 1 give c, a, b; shift -1 gives b, c, a.
 */
using System;
using System.Collections.Generic;

internal class StackInterpreter : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        int shift;
        int count;
        int index;
        object shiftValue = stack.Pop();
        object countValue = stack.Pop();
        // Operands arrive as boxed int or double. A double is truncated toward zero, and a boxed
        // value of any other type fails the unboxing cast.
        if (!(shiftValue is int))
        {
            shift = (int)((double)shiftValue);
        }
        else
        {
            shift = (int)shiftValue;
        }
        if (!(countValue is int))
        {
            count = (int)((double)countValue);
        }
        else
        {
            count = (int)countValue;
        }
        // This check runs before any item is popped, so a short stack loses only the two operands
        // already removed.
        if (stack.Count < count)
        {
            throw new ArgumentException("");
        }
        object[] operands = new object[count + 2];
        // Filling from the end restores bottom-to-top order: the first pop, which is the top item,
        // lands in the last slot.
        for (index = count - 1; index >= 0; index--)
        {
            operands[index] = stack.Pop();
        }
        operands[count] = count;
        operands[count + 1] = shift;
        object countOperand = operands[operands.Length - 2];
        object shiftOperand = operands[operands.Length - 1];
        if (!(shiftOperand is int))
        {
            shift = (int)((double)shiftOperand);
        }
        else
        {
            shift = (int)shiftOperand;
        }
        if (!(countOperand is int))
        {
            count = (int)((double)countOperand);
        }
        else
        {
            count = (int)countOperand;
        }
        object[] items = new object[count];
        for (int copyIndex = 0; copyIndex < count; copyIndex++)
        {
            items[copyIndex] = operands[copyIndex];
        }
        // Each positive step moves every item up one slot and wraps the last to the front. Each
        // negative step moves them down and wraps the first to the end, so a shift of count or
        // more repeats full cycles.
        if (shift >= 0)
        {
            while (shift > 0)
            {
                object last = items[count - 1];
                for (index = count - 1; index >= 1; index--)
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
                for (index = 0; index < (count - 1); index++)
                {
                    items[index] = items[index + 1];
                }
                items[count - 1] = first;
                steps--;
            }
        }
        for (index = 0; index < items.Length; index++)
        {
            stack.Push(items[index]);
        }
    }
}
