/*
 * Replaces the stack's top value with its square root, after gzi conversion.
 */
using System;
using System.Collections.Generic;

internal class SqrtOperation : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> A_0)
    {
        double value = gzi(A_0.Pop());
        // Negative values push NaN rather than throwing.
        A_0.Push(Math.Sqrt(value));
    }
}
