/*
 * Conditionally runs a procedure: pops it and a boolean beneath it, then runs it on the stack when
 * true.
 */
using System.Collections.Generic;

internal class StackLoopStep : OperatorBase, IOperator
{
    public override void Execute(Stack<object> stack)
    {
        object procedure = stack.Pop();
        object value = stack.Pop();
        // A non-boolean value throws here, after both items are popped.
        bool condition = (bool)value;

        if (condition)
        {
            ((StackCommand)procedure).Execute(stack);
        }
    }
}
