/*
 * Stack operator that replaces the top value with its square root.
 */
using System;
using System.Collections.Generic;

internal class SqrtOperator : OperationBase, IOperation
{
    public override void Execute(Stack<object> A_0)
    {
        // A negative value pushes NaN, because that is what Math.Sqrt returns.
        A_0.Push(Math.Sqrt(ToDouble(A_0.Pop())));
    }
}
