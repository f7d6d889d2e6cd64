/*
 * Pops a condition and two call targets, then runs the chosen target on the remaining stack.
 */
using System.Collections.Generic;

internal class BranchStep : StackOperation, IOperation
{
    public override void SelectBranch(Stack<object> stack)
    {
        // The else target sits on top, so callers push condition, then-target, else-target in that
        // order.
        object elseTarget = stack.Pop();
        object thenTarget = stack.Pop();
        object condition = stack.Pop();
        if ((bool)condition)
        {
            ((CallTarget)thenTarget).Invoke(stack);
            return;
        }
        ((CallTarget)elseTarget).Invoke(stack);
    }

    public BranchStep()
    {
    }
}
