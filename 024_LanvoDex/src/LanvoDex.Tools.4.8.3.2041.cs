using System;
using System.Collections.Generic;

internal class SineOperation : StackOperation, IStackOperator
{
    /// <summary>
    /// Divides by degrees per radian, so an operand of 90 pushes 1.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // The operand is given in degrees.
        stack.Push(Math.Sin(hdn(stack.Pop()) / 57.29577951308232));
    }
}
