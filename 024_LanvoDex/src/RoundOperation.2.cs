/*
 * Replaces the top stack value with its rounded form after passing it through cer.
 */
using System;
using System.Collections.Generic;

internal class RoundOperation : Operation2, IStackOperator
{
    public override void calculate(Stack<object> s)
    {
        // Halves round to even, so 2.5 gives 2.
        s.Push(Math.Round(cer(s.Pop())));
    }

    public RoundOperation()
    {
    }
}
