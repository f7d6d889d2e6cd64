/*
 * Pops the right operand, then the left, converts both through eta, and pushes whether left is at
 * most right.
 */
using System.Collections.Generic;

internal class LessOrEqualInstruction : InstructionBase, IInstruction
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double right = eta(stack.Pop());
        double left = eta(stack.Pop());
        stack.Push(left <= right);
    }
}
