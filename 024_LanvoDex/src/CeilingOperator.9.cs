/*
 * Replaces the top stack value with its ceiling, so -2.1 becomes -2.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : Operation, IInstruction
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(Math.Ceiling(ToDouble(A_0.Pop())));
    }
}
