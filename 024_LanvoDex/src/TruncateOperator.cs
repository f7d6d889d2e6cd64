/*
 * Replaces the top stack value with its double form truncated toward zero.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperator : Operation, IPdfOperator
{
    public override void SwapTopTwo(Stack<object> stack)
    {
        // For example, -2.7 becomes -2.
        stack.Push(Math.Truncate(ConvertToDouble(stack.Pop())));
    }

    #region IPdfOperator Members

    void IPdfOperator.Execute(Stack<object> stack)
    {
        this.SwapTopTwo(stack);
    }

    #endregion
}
