/*
 * Pops one stack value and pushes e raised to its power.
 */
using System;
using System.Collections.Generic;

internal class ExpOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        // The popped value is converted to double first; for example, 0 yields 1.
        A_0.Push(Math.Exp(Convert.ToDouble(A_0.Pop())));
    }
}
