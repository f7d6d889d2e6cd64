/*
 * Pops two values and pushes true when the first popped value's Equals rejects the second.
 */
using System;
using System.Collections.Generic;

internal class NotEqualOperator : OperationBase, IOperation
{
    // Methods
    public override void Serialize(Stack<object> stack)
    {
        // A null on top throws. A boxed int 1 against a boxed double 1.0 counts as not equal.
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }

    void IOperation.Serialize(Stack<object> stack)
    {
        this.Serialize(stack);
    }
}
