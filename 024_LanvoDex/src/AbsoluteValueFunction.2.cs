using System;
using System.Collections.Generic;

internal class AbsoluteValueFunction : StackInstruction, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Abs(hbc(stack.Pop())));
    }
}
