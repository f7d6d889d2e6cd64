/*
 * Swaps the top two stack entries; the explicit interface method forwards to the override, so both
 * paths swap.
 */
using System.Collections.Generic;

internal class BooleanOperator : OperationBase, IOperation
{
    public override void Serialize(Stack<object> stack)
    {
        object first = stack.Pop();
        object second = stack.Pop();
        stack.Push(first);
        stack.Push(second);
    }

    void IOperation.Serialize(Stack<object> stack)
    {
        this.Serialize(stack);
    }
}
