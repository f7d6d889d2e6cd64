/*
 * Pops two branch targets and a condition from a shared stack, then passes that same stack to the
 * target the condition selects.
 */
using System;
internal class ConditionalBranchOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<Object> stack) 
    {
        // Pops come off in reverse, so callers push the condition first, then the true target,
        // then the false target.
        var falseTarget = stack.Pop();
        var trueTarget = stack.Pop();
        var condition = stack.Pop();

        if ((bool)condition)
        {
            ((BranchTarget)trueTarget).__n4a44dc15364204a80fe80e90(stack);
            return;
        }

        ((BranchTarget)falseTarget).__n4a44dc15364204a80fe80e90(stack);
    }
}
