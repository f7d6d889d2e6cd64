/*
 * Pops one value, converts it to double, and pushes e raised to it.
 */
using System;
using System.Collections.Generic;
internal class ExpOperator : OperatorBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(System.Math.Exp(ToDouble(stack.Pop())));
    }
}
