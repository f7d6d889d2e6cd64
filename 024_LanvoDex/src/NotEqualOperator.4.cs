using System;
using System.Collections.Generic;

// Stack element 0       : A
// Stack element 1       : B
// Result                : A <> B

internal class NotEqualOperator : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
