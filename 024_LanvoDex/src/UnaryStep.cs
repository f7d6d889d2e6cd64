/*
 * Replaces the top stack value with the result of calling Apply on it.
 */
using System.Collections.Generic;

internal class UnaryStep : StackOperation, IOperation
{
    public override void PushUnaryResult(Stack<object> stack)
    {
        stack.Push(Apply(stack.Pop()));
    }

    public UnaryStep()
    {
    }
}
