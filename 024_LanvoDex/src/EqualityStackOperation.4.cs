/*
 * Pops two values and pushes whether the first one popped equals the second.
 */
using System.Collections.Generic;

internal class EqualityStackOperation : OperationBase, IStackOperation
{
    public override void ApplyEquals(Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }
}
