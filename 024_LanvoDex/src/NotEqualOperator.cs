/*
 * Pops two values and pushes true when Equals reports them different.
 */
using System;
using System.Collections.Generic;

class NotEqualOperator : StackOperation, IOperation
{
    public NotEqualOperator()
    {
    }

    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        object first = stack.Pop();
        object second = stack.Pop();
        // Equals is called on the top value, so a null there throws.
        stack.Push(!first.Equals(second));
    }
}
