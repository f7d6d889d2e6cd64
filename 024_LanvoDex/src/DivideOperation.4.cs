/*
 * Replaces the top two stack values with their quotient, the lower value divided by the top.
 */
using System.Collections.Generic;

internal class DivideOperation : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // The top value pops first, so it becomes the divisor.
        double divisor = hig(stack.Pop());
        double dividend = hig(stack.Pop());
        stack.Push(dividend / divisor);
    }
}
