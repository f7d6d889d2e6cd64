/*
 * Pops the else target, then the then target, then the condition beneath them, and calls PushAll
 * on whichever BranchTarget the boolean condition selects.
 */
using System.Collections.Generic;

class ConditionalBranch : ActionOperandBase, IStackConsumer
{
    public override void PerformOperation(Stack<object> stack)
    {
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object condition = stack.Pop();
        bool flag = (bool)condition;
        if (flag)
        {
            ((BranchTarget)thenBranch).PushAll(stack);
        }
        else
        {
            ((BranchTarget)elseBranch).PushAll(stack);
        }
    }
}
