using System.Collections;
using System.Collections.Generic;
using LanvoDex.Widget;
using LanvoDex.Graphics;

/// <summary>
/// Division operator.
/// </summary>
internal class DivideOperation : StackOperation, IStackOperation
{
    ///<summary>
    ///Performs the PDF PostScript operator.
    ///</summary>
    ///<param name="operands">Stack of operands.</param>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> operands)
    {
		double divisor = esj(operands.Pop());
		double dividend = esj(operands.Pop());
		operands.Push(dividend / divisor);
    }
}
