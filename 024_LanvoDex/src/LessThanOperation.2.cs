/*
 * Pops two values, converts each with hvg, and pushes a less-than result.
 */
using System.Collections.Generic;

internal class LessThanOperation : OperatorBase, IStackOperation
{
    public
    override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double a = hvg(stack.Pop());
        double b = hvg(stack.Pop());
        // The top value was popped first, so pushing 3 then 5 yields true.
        stack.Push(b < a);
    }
}
