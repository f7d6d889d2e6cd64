/*
 * Compares the top two stack items as doubles and pushes a bool.
 */
using System.Collections.Generic;

internal class GreaterThanOperation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double value = hab(stack.Pop());
        double value2 = hab(stack.Pop());
        // The first pop is the right operand, so pushing 3 then 5 yields false.
        stack.Push(value2 > value);
    }
}
