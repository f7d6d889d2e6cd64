using System;
using System.Collections.Generic;

internal class AbsoluteOperator : ActionOperandBase, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double op = ToDouble(stack.Pop());
        stack.Push(Math.Abs(op));
    }
}
