/*
 * Replaces the top stack value with eka's result for it, keeping the stack depth unchanged.
 */
using System.Collections.Generic;

internal class StackTransformStep : StackOperationBase, IStackOperation
{
    #region IStackOperation Members

    public override void HandleCallout(Stack<object> stack)
    {
        // An empty stack makes Pop throw InvalidOperationException.
        stack.Push(eka(stack.Pop()));
    }

    #endregion
}
