/*
 * Pops one value, turns it into a number with ToNumber, and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsOperator : OperatorBase, IOperator
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Abs(ToNumber(stack.Pop())));
    }

    void IOperator.Execute(Stack<object> stack)
    {
        ((OperatorBase)this).Execute(stack);
    }
}
