/*
 * Pops the right operand first and the left second, turns each into a double via hig, and pushes
 * whether left exceeds right.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double right = this.hig(stack.Pop());
        double left = this.hig(stack.Pop());
        stack.Push(left > right);
    }
}
