using System;
using System.Collections.Generic;

internal class RoundOperator : ArgumentConverterBase, IStackVisitor
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Round(ConvertNumeric(stack.Pop())));
    }
}
