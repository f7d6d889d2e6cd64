/*
 * Pops a step and a condition, and runs the step on the same stack only when true.
 */
using System.Collections.Generic;

internal class StackRunner : StackOperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // The step must be on top with its bool beneath, and both are consumed even when false.
        object item = stack.Pop();
        bool flag = (bool)stack.Pop();
        if (flag)
        {
            ((StackStep)item).Run(stack);
        }
    }
}
