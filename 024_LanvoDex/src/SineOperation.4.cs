/*
 * Pops a value taken as degrees, divides by 180/π to get radians and pushes its sine, so 90 gives
 * 1.
 */
using System;
using System.Collections.Generic;

internal class SineOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Sin(gve(stack.Pop()) / 57.29577951308232));
    }
}
