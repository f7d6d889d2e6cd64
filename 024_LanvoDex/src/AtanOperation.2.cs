/*
 * Pops two stack values and pushes the arctangent of their quotient in degrees.
 */
using System;
using System.Collections.Generic;
internal class AtanOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        double q = hja(A_0.Pop());
        double p = hja(A_0.Pop());
        // The top value divides the one below it, and the constant converts radians to degrees.
        A_0.Push(Math.Atan(p / q) * 57.29577951308232);
    }
}
