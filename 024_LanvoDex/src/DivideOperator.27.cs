/*
 * Pops the divisor first, since it is on top, then the dividend, and pushes their double quotient;
 * a zero divisor gives infinity or NaN.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;

internal class DivideOperator : OpcodeBase, IOpcode
{
    #region PdfRegPostScriptOperator Members
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        double divisor = eqr(stack.Pop());
        double dividend = eqr(stack.Pop());
        stack.Push(dividend / divisor);
    }
    #endregion
}
