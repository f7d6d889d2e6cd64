/*
 * Pops a value as double and pushes it rounded by Math.Round, which rounds halves to the even
 * integer, so 2.5 gives 2.
 */
using System;
using System.Collections.Generic;
internal class RoundOperator : OperatorBase, IStackOperation
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(System.Math.Round(ToDouble(stack.Pop())));
    }
}
