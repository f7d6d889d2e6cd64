/*
 * Pops two values and pushes the arctangent of their quotient in degrees.
 */
using System;

internal class AtanDegreesOperator : StackOperation, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        double a = hum(A_0.Pop());
        double b = hum(A_0.Pop());
        // The lower value is divided by the top one, e.g. 1 over 1 gives 45.
        A_0.Push(Math.Atan(b / a) * (180.0 / Math.PI));
    }
}
