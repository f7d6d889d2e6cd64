/*
 * Pops the else branch, then the then branch and the condition, and runs only the chosen branch on
 * the same stack.
 */
using System.Collections.Generic;

internal class ConditionalBranch : StackInstruction, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object condition = stack.Pop();
        // A condition that is not a bool throws InvalidCastException here.
        if ((bool)condition)
        {
            ((StackOperation)thenBranch).__n3fdba35f04dc8c462986c992(stack);
            return;
        }
        ((StackOperation)elseBranch).__n3fdba35f04dc8c462986c992(stack);
    }

    public ConditionalBranch()
    {
    }
}
