/*
 * Runs one of two StackCommand branches on the same stack, chosen by a boolean lying beneath them.
 */
using System.Collections.Generic;

internal class ConditionalBranch : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        var falseBranch = stack.Pop();
        var trueBranch = stack.Pop();
        // Pushed first, so popped last; the cast requires a bool here.
        var condition = (bool)stack.Pop();

        if (condition)
        {
            ((StackCommand)trueBranch).Execute(stack);
        }
        else
            ((StackCommand)falseBranch).Execute(stack);
    }
}
