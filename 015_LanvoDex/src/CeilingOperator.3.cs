/*
 * Replaces the top of the stack with its ceiling as a double, so 2.1 becomes 3 and -2.5 becomes
 * -2.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : ActionOperandBase, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double op = ToDouble(stack.Pop());
        stack.Push(Math.Ceiling(op));
    }
}
