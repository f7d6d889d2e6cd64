/*
 * Pops two operands, converts each to a double with haw, and pushes whether the earlier-pushed one
 * is less than or equal to the later one.
 */
using System;
using System.Collections.Generic;

class LessOrEqualOperator : StackOperation, IOperation
{
    public LessOrEqualOperator()
    {
    }

    #region IOperation Members

    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        double right = haw(stack.Pop());
        double left = haw(stack.Pop());
        stack.Push(left <= right);
    }

    #endregion
}
