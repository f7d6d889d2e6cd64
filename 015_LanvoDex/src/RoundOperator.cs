/*
 * Replaces the top stack number with its nearest integer, ties going to the even one.
 */
using System;
using System.Collections.Generic;

internal class RoundOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        stack.Push(Math.Round(ConvertNumeric(stack.Pop())));
    }
}
