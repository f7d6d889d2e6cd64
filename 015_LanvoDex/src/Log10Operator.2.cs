/*
 * Pops one value, converts it to double and pushes its base-10 logarithm.
 */
using System;
using System.Collections.Generic;

internal class Log10Operator : ActionOperandBase, IStackConsumer
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Log10(ToDouble(stack.Pop())));
    }
}
