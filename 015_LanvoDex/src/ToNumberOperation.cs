/*
 * Pops the top value and pushes it back converted to a double.
 */
using System.Collections.Generic;

internal class ToNumberOperation : OperandConverter, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(ToDouble(stack.Pop()));
    }
}
