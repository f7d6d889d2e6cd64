/*
 * Replaces the top two stack values with a bool telling whether they are equal.
 */
using System.Collections.Generic;

internal class EqualityInstruction : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // The top value's Equals is called with the one below it.
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }

    public EqualityInstruction()
    {
    }
}
