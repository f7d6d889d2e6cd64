/*
 * Pops the else branch, then the then branch, then the test, so callers push the test first; the
 * chosen branch then runs on the same stack.
 */
using System.Collections.Generic;

internal class ConditionalInstruction : InstructionBase, IInstruction
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object test = stack.Pop();
        // The cast throws if the test value is not a bool.
        bool flag = (bool)test;
        if (flag)
        {
            ((BranchInstruction)thenBranch).__n4a44dc15364204a80fe80e90(stack);
            return;
        }
        ((BranchInstruction)elseBranch).__n4a44dc15364204a80fe80e90(stack);
    }
}
