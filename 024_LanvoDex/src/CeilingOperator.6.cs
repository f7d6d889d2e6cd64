/*
 * Pops the top stack value, passes it through hch, and pushes the result of Math.Ceiling on it.
 */
using System;

internal class CeilingOperator : OpcodeBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push(Math.Ceiling(hch(stack.Pop())));
        return;
    }
}
