/*
 * Duplicates the top of the operand stack by popping one object and pushing that same reference
 * back twice.
 */
using System.Collections.Generic;

internal class DupOperator : OperatorBase, IOperator
{
    public override void Execute(System.Collections.Generic.Stack<object> stack)
    {
        object top = stack.Pop();
        stack.Push(top);
        stack.Push(top);
    }

    void IOperator.Execute(Stack<object> stack)
    {
        Execute(stack);
    }
}
