/*
 * Pops a shift count and then the value beneath it. It shifts right for positive counts and left
 * by the negated count otherwise.
 */
using System;
using System.Collections.Generic;

internal class ShiftInstruction : OperatorBase, IStackConsumer
{
    #region Methods
    public override void Invoke(Stack<object> stack)
    {
        int shift = (int)Convert(stack.Pop());
        int value = (int)Convert(stack.Pop());
        // With value 8, a shift of 2 gives 2, a shift of -2 gives 32, and a shift of 0 leaves 8.
        if (shift > 0)
            stack.Push(value >> shift);
        else
            stack.Push(value << -shift);
    }
    #endregion
}
