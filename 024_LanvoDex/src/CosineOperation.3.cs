/*
 * Pops the top stack value and pushes its cosine, reading the input as degrees.
 */
using System;
using System.Collections.Generic;

internal class CosineOperation : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        // Dividing by 180/π turns degrees into the radians Math.Cos expects.
        A_0.Push(Math.Cos(hig(A_0.Pop()) / 57.29577951308232));
    }
}
