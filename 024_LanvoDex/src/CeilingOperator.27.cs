/*
 * Pops the top stack value, converts it through eqr, and pushes the smallest whole number not
 * below it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;

internal class CeilingOperator : OpcodeBase, IOpcode
{
    #region PdfRegPostScriptOperator Members
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        stack.Push(Math.Ceiling(eqr(stack.Pop())));
    }
    #endregion
}
