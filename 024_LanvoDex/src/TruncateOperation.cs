/*
 * Pops one number and pushes it truncated toward zero, so -2.7 becomes -2.
 */
using System;
using System.Collections.Generic;

class TruncateOperation : Operator, IEvaluable
{
    #region IEvaluable 成员

    public override void Apply(Stack<object> A_0)
    {
        A_0.Push((double)Math.Truncate(ᜀ(A_0.Pop())));
    }

    #endregion
}
