/*
 * Pops one value and pushes the result of __n5feceb66ffc86f38d952786c applied to it.
 */
using System.Collections.Generic;

internal class UnaryOperation : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(__n5feceb66ffc86f38d952786c(stack.Pop()));
    }
}
