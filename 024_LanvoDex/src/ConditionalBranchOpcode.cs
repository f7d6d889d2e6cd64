/*
 * Pops the else value, then the then value, then a boolean condition, and runs whichever
 * instruction the condition selects on the same stack.
 */
using System.Collections.Generic;

internal class ConditionalBranchOpcode : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        bool flag = (bool)stack.Pop();
        if (flag)
        {
            ((Instruction)thenBranch).Run(stack);
        }
        else
        {
            ((Instruction)elseBranch).Run(stack);
        }
    }
}
