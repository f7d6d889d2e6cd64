/*
 * Replaces the top stack value with its sine, reading the input in degrees.
 */
using System;
using System.Collections.Generic;

internal class SineFunction : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> __p__0)
    {
        // Dividing by 180/π turns degrees into radians; for example, 90 becomes π/2, giving 1.
        __p__0.Push(Math.Sin(gvq(__p__0.Pop()) / 57.29577951308232));
    }
}
