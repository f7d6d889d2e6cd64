/*
 * Replaces the top stack value with its absolute value as a double.
 */
using System;
using System.Collections.Generic;

internal class AbsOperator : Operation, IInstruction
{
    public override void Execute(Stack<object> A_0)
    {
        A_0.Push(Math.Abs(ToDouble(A_0.Pop())));
    }
}
