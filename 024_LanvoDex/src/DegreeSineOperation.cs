using System;
using System.Collections.Generic;
using LanvoDex.General;
using LanvoDex;


///-------------------------------------------------------------------------------------------------
// file:	Xml\DegreeSineOperation.cs
//
// summary:	Implements the DegreeSineOperation class
///-------------------------------------------------------------------------------------------------
internal class DegreeSineOperation : OperationBase, IOperator
{

    /// <summary>   Sines. </summary>
    ///
    /// <param name="stack">  [in,out] The operand stack. </param>

    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // Dividing by 57.29577951308232 (degrees per radian, 180/π) converts degrees to radians:
        // 90 gives π/2, whose sine is 1.
        double angleRad = hdg(stack.Pop()) / 57.29577951308232;
        // Pops one operand and pushes one result, so stack depth is unchanged.
        stack.Push(Math.Sin(angleRad));
    }
}
