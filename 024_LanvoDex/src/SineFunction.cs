/*
 * Pops the top stack value, reads it as degrees, and pushes its sine.
 */
using System;
using System.Collections.Generic;

internal class SineFunction : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        // Dividing by 180/π converts degrees to radians, so 90 becomes π/2 and pushes 1.
        A_0.Push(Math.Sin(gzi(A_0.Pop()) / 57.29577951308232));
    }
}
