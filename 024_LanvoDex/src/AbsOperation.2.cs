/*
 * Pops the top value, passes it through eka and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsOperation : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Abs(eka(stack.Pop())));
    }
}
