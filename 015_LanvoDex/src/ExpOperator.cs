/*
 * Replaces the top stack number with e raised to that number.
 */
using System;
using System.Collections.Generic;

internal class ExpOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        stack.Push(Math.Exp(ConvertNumeric(stack.Pop())));
    }
}
