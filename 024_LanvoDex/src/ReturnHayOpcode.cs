/*
 * Pops the top value and pushes it back converted to double.
 */
using System.Collections.Generic;

internal class ReturnHayOpcode : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(ToDouble(stack.Pop()));
    }
}
