/*
 * Pops right then left, converts both through gyc to double, and pushes left <= right.
 */
using System.Collections.Generic;

internal class LessOrEqualInstruction : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double right = this.gyc(stack.Pop());
        double left = this.gyc(stack.Pop());
        stack.Push(left <= right);
    }
}
