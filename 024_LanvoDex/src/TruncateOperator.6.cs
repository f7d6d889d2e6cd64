/*
 * Pops a number, drops its fractional part toward zero (-2.7 becomes -2), and pushes the result.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperator : OperationBase, IOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Truncate(ToDouble(stack.Pop())));
    }
}
