/*
 * Pops a value, converts it with dug, and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteValueOperation : OperationBase, IStackOperator {
    public override void __n5feceb66ffc86f38d952786c(Stack<object> _)
    {
        _.Push(Math.Abs(dug(_.Pop())));
    }
}
