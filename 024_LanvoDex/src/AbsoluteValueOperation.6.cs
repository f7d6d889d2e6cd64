using System;
using System.Collections.Generic;
using LanvoDex.Widget;
using LanvoDex.Graphics;

/// <summary>
/// Absolute value operator.
/// </summary>
internal class AbsoluteValueOperation : StackOperation, IStackOperation
{
    ///<summary>
    ///Performs the PDF PostScript operator.
    ///</summary>
    ///<param name="operands">Stack of operands.</param>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> operands)
    {
		operands.Push(Math.Abs(esj(operands.Pop())));
    }
}
