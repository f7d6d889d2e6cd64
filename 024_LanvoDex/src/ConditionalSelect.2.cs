/*
 * Pops the else branch, then branch and condition, which must be a boxed bool or the cast throws,
 * and calls Restore on the stack for the selected branch only.
 */
using System.Collections.Generic;
using Spire.License;

internal class ConditionalSelect : StackOperation, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object condition = stack.Pop();
        bool isTrue = (bool)condition;

        if (isTrue)
        {
            ((StackOperationNode)thenBranch).Restore(stack);
            return;
        }

        ((StackOperationNode)elseBranch).Restore(stack);
    }
}
