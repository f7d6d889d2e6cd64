/*
 * Pops one value, converts it to double and pushes its base-10 logarithm.
 */
using System;
using System.Collections.Generic;

internal class LogarithmOperator : OperatorBase, IStackConsumer
{
    public override void Execute(Stack<Object> stack)
    {
        stack.Push(Math.Log10(ToDouble(stack.Pop())));
    }
}
