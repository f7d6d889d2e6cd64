/*
 * Replaces the stack's top value with its cosine, reading it in degrees.
 */
using System.Collections.Generic;

internal class CosineOperation : StackOperation, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        // Dividing by 180/π turns degrees into radians for Math.Cos.
        A_0.Push(System.Math.Cos(haw(A_0.Pop()) / 57.29577951308232));
    }
}
