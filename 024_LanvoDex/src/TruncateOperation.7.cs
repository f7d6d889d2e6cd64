/*
 * Pops a number and pushes its integer part, rounding toward zero, so -2.7 gives -2.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperation : OperatorBase, IOperator
{
    #region IOperator Members

    public override void Evaluate(Stack<object> st)
    {
        st.Push(Math.Truncate(GetDouble(st.Pop())));
    }

    #endregion
}
