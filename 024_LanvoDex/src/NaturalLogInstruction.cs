/*
 * Pops one value, converts it, and pushes its natural logarithm, so e becomes 1.
 */
using System;
using System.Collections.Generic;

internal class NaturalLogInstruction : OperatorBase, IStackConsumer
{

    #region Methods
    public override void Invoke(Stack<object> stack)
    {
        stack.Push(Math.Log(Convert(stack.Pop()), Math.E));
    }
    #endregion
}
