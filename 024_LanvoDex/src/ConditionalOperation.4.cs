/*
 * Pops an else block, a then block and a boolean condition, in that order, and runs the chosen
 * block's __n5feceb66ffc86f38d952786c on the same stack.
 */
using System.Collections.Generic;

internal class ConditionalOperation : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // Popping happens in reverse of pushing, so the condition must have been pushed first and
        // the else block last.
        object elseBlock = stack.Pop();
        object thenBlock = stack.Pop();
        bool condition = (bool)stack.Pop();

        if (condition)
        {
            ((IOperationBlock)thenBlock).__n5feceb66ffc86f38d952786c(stack);
        }
        else
        {
            ((IOperationBlock)elseBlock).__n5feceb66ffc86f38d952786c(stack);
        }
    }
}
