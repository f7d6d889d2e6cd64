/*
 * Replaces the stack's top value with its ceiling as a double.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : OperationBase, IOperation
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(Math.Ceiling(ToDouble(A_0.Pop())));
    }
}
