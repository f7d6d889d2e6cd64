/*
 * Replaces the top stack value with the result of hcp applied to it.
 */
using System.Collections.Generic;

internal class ToIntOperation : StackOperation, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // Pop throws InvalidOperationException when the stack is empty.
        stack.Push(hcp(stack.Pop()));
    }
}
