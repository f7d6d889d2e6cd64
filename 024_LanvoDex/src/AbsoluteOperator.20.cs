/*
 * Pops the top stack value, converts it to a number through eqr, and pushes its absolute value.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;

internal class AbsoluteOperator : OpcodeBase, IOpcode
{
    #region PdfRegPostScriptOperator Members

    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        stack.Push(Math.Abs(eqr(stack.Pop())));
    }
    #endregion
}
