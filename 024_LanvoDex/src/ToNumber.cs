using System;
using System.Collections.Generic;

// Stack element 0       : A
// Result                : A as number

internal class ToNumber : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
    {
        stack.Push(this.esg(stack.Pop()));
    }
}
