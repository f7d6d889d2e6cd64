/*
 * Pops one value, passes it through ᜀ, and pushes Math.Round's half-to-even result, so 2.5 becomes
 * 2.
 */
using System;
using System.Collections.Generic;

internal class RoundOperator : StackOperation, IStackOperation
{
    #region 方法

    public override void PushValues(Stack<object> A_0)
    {
        A_0.Push(Math.Round(ᜀ(A_0.Pop())));
    }

    #endregion
}
