/*
 * Replaces the stack's top value with its base-10 logarithm, so 100 becomes 2.
 */
using System;
using System.Collections.Generic;

internal class Log10Operation : OperationBase, IArithmeticOperation
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(Math.Log10(this.ToNumber(A_0.Pop())));
    }
}
