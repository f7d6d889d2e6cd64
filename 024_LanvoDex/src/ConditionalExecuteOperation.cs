/*
 * Runs a popped operation block against the same stack only when the condition popped beneath it
 * is true.
 */
using System.Collections.Generic;

internal class ConditionalExecuteOperation : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // The block must sit above its condition.
        object block = stack.Pop();
        object condition = stack.Pop();
        if ((bool)condition)
        {
            ((IOperationBlock)block).__n5feceb66ffc86f38d952786c(stack);
        }
    }
}
