/*
 * Pops a count n and copies the n operands below it, leaving that block twice on the stack. It
 * throws if fewer than n operands remain.
 */
using System;
using System.Collections.Generic;

internal class RollOperator : OperatorBase, IOperator
{
    #region Method

    public override void Execute(Stack<object> stack)
    {
        object value = stack.Pop();
        // A double count is truncated toward zero, and any other boxed type throws
        // InvalidCastException.
        int index = value is int ? (int)value : (int)(double)value;
        if (stack.Count < index)
        {
            throw new ArgumentException("PR.error.stack.underflow");
        }
        object[] array = new object[index + 1];
        // Filling the array from its end keeps the stack order, so array[0] holds the deepest
        // popped operand.
        for (int i = index - 1; i >= 0; i--)
        {
            array[i] = stack.Pop();
        }
        array[index] = index;
        int num2 = (int)array[index];
        object[] array2 = new object[num2 * 2];
        for (int j = 0; j < num2; j++)
        {
            array2[j] = array[j];
            array2[num2 + j] = array[j];
        }
        // Pushing array2 in order leaves the block twice; for example a b c with count 2 becomes a
        // b c b c.
        for (int k = 0; k < array2.Length; k++)
        {
            object item = array2[k];
            stack.Push(item);
        }
    }
    #endregion
}
