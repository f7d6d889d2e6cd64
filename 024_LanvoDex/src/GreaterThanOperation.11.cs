/*
 * Pops the right operand and then the left, converts both through evz, and pushes left > right.
 */
using System.Collections.Generic;

internal class GreaterThanOperation : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double right = evz(stack.Pop());
        double left = evz(stack.Pop());
        stack.Push(left > right);
    }
}
