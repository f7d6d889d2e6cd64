using System;
using System.Collections.Generic;

//#>LOGx.10 Returns base 10 logarithm of argument x
internal class Log10Operation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // Zero yields negative infinity and negatives yield NaN; nothing throws here.
        stack.Push(Math.Log10(hcz(stack.Pop())));
    }
}
