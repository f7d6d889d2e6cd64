/*
 * Pops two values, converts each to double, and pushes whether the earlier-pushed one is less than
 * or equal to the later one.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // The right operand was pushed last, so it is popped first.
        double right = __n5feceb66ffc86f38d952786c(stack.Pop());
        double left = __n5feceb66ffc86f38d952786c(stack.Pop());

        stack.Push(left <= right);
    }
}
