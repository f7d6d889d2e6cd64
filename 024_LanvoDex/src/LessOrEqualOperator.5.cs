using System;
using System.Collections.Generic;

// where A = (double)Pop()
// where B = (double)Pop()
// Push B <= A

internal class LessOrEqualOperator : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        Double right = this.esg(stack.Pop());
        Double left = this.esg(stack.Pop());
        stack.Push(left <= right);
    }
}
