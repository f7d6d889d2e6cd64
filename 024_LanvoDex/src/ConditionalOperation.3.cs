/*
 * Pops a false branch, then a true branch, then a boolean condition, and runs the branch the
 * condition selects on the same stack.
 */
using System.Collections.Generic;

internal class ConditionalOperation : StackOperation, IStackOperation
{
    public ConditionalOperation()
    {
    }

    public override void Execute(Stack<object> stack)
    {
        object falseProcedure = stack.Pop();
        object trueProcedure = stack.Pop();
        bool condition = (bool)stack.Pop();
        if (condition)
        {
            ((StackItem)trueProcedure).Run(stack);
            return;
        }
        ((StackItem)falseProcedure).Run(stack);
    }
}
