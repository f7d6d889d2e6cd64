/*
 * Pops two values off the stack and pushes whether the deeper one exceeds the top one.
 */
using System.Collections.Generic;

internal class GreaterThanOperation : StackOperation, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // The top of the stack is popped first, so it becomes the right operand.
        double num = this.hcp(stack.Pop());
        double a = this.hcp(stack.Pop());
        stack.Push(a > num);
    }
}
