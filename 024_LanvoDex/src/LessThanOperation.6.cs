/*
 * Pops two operands, converts them through hig and pushes true when the lower one is less than the
 * top one.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Tables;
using LanvoDex;

internal class LessThanOperation : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double right = hig(stack.Pop());
        double left = hig(stack.Pop());
        stack.Push(left < right);
    }
}
