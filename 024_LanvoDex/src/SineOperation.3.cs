/*
 * Pops the top stack value and pushes its sine, reading the input as degrees.
 */
using System;
using System.Collections.Generic;
internal class SineOperation : OperationBase, IStackOperation
{
public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
{
                // Dividing by 180/pi converts degrees to radians, the unit Math.Sin expects.
                A_0.Push(Math.Sin(gzz(A_0.Pop()) / 57.29577951308232));
}
}
