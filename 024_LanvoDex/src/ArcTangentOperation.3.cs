/*
 * Replaces the top two stack values with the arctangent, in degrees, of the lower value divided by
 * the top one.
 */
using System;
using System.Collections.Generic;

internal class ArcTangentOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double denominator = gtz(stack.Pop());
        double numerator = gtz(stack.Pop());
        // Multiplying by 180/π turns radians into degrees, so results fall between -90 and 90.
        stack.Push(Math.Atan(numerator / denominator) * 57.29577951308232);
    }

    public ArcTangentOperation()
    {
    }
}
