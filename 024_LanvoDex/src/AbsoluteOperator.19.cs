/*
 * Pops one value and pushes its absolute value after passing it through gvf.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteOperator : StackOperation, IStackInstruction
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Abs(gvf(stack.Pop())));
    }

    public AbsoluteOperator()
    {
    }
}
