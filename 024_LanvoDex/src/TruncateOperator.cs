using System;
using System.Collections.Generic;

internal class TruncateOperator : Operation, BrilaLioOperator
{
    public override void SwapTopTwo(Stack<object> stack)
    {
        stack.Push(Math.Truncate(ConvertToDouble(stack.Pop())));
    }

    #region BrilaLioOperator Members

    void BrilaLioOperator.Execute(Stack<object> stack)
    {
        this.SwapTopTwo(stack);
    }

    #endregion
}
