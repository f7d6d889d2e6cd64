/*
 * Replaces the top value with it rounded half-to-even, so 2.5 becomes 2.
 */
using System;
using System.Collections.Generic;

internal class RoundOperation : OperationBase, IArithmeticOperation
{
    public override void 
        Execute(Stack<object> A_0)
    {
        A_0.Push(Math.Round(this.ToNumber(A_0.Pop())));
    }
}
