/*
 * Exchanges the top two stack entries: the former top is pushed first, so it ends up second.
 */
using System.Collections.Generic;

internal class SwapOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        object item = A_0.Pop();
        object obj3 = A_0.Pop();
        A_0.Push(item);
        A_0.Push(obj3);
    }
}
