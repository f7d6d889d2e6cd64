/*
 * Pops two branches and a boolean condition from the stack, then runs the chosen branch on that
 * same stack.
 */
using System.Collections.Generic;

internal class ConditionalInstruction : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // Pops go in reverse of push order, so the condition was pushed first and the else branch
        // last.
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object condition = stack.Pop();
        bool isTrue = (bool)condition;
        if (isTrue)
        {
            ((BranchInstruction)thenBranch).__nef2d127de37b942baad06145(stack);

            return;
        }
        ((BranchInstruction)elseBranch).__nef2d127de37b942baad06145(stack);
    }
}
