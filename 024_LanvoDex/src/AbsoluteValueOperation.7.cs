/*
 * Replaces the stack's top value with its absolute value, after passing it through eql.
 */
using System.Collections.Generic;

internal class AbsoluteValueOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // Pops one and pushes one, so stack depth stays unchanged.
        stack.Push(System.Math.Abs(eql(stack.Pop())));
    }
}
