/*
 * Exchanges the top two items of an operand stack.
 */
using System.Collections.Generic;

internal class StackSwapper : StackOperationBase, IUndoStack
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> operands)
    {
        // Needs two items, since Pop throws InvalidOperationException on an empty stack.
        object i2 = operands.Pop();
        object i1 = operands.Pop();

        // Pushing the old top first leaves the old second item on top.
        operands.Push(i2);
        operands.Push(i1);
    }
}
