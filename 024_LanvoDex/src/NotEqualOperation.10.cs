/*
 * Pops two values and pushes true when the top value's Equals rejects the one beneath.
 */
using System.Collections.Generic;

internal class NotEqualOperation : StackOperation, IStackOperation
{
    public NotEqualOperation()
    {
    }

    public override void Execute(Stack<object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
