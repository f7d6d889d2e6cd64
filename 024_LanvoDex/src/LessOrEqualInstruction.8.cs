/*
 * Pops the right operand then the left, converts each with eka, and pushes whether left is at most
 * right.
 */
using System.Collections.Generic;

internal class LessOrEqualInstruction : StackOperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double y = eka(stack.Pop());
        double x = eka(stack.Pop());
        stack.Push((x <= y));
    }
}
