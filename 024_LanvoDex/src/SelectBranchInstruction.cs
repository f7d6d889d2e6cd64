/*
 * Pops an end target, a true target and a boolean condition, so they must be pushed in the reverse
 * order, then runs exactly one target against the same stack.
 */
using System.Collections.Generic;

internal class SelectBranchInstruction : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        object endProc = stack.Pop();
        object trueProc = stack.Pop();
        object condition = stack.Pop();
        bool cond = ((bool)condition);
        if (cond)
        {
            ((InstructionTarget)trueProc).__n2c624232cdd221771294dfbb(stack);
        }
        else
        {
            ((InstructionTarget)endProc).__n2c624232cdd221771294dfbb(stack);
        }
    }
}
