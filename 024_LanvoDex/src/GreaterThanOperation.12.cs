/*
 * Pops the top two values, converts each with esg, and pushes true when the lower value exceeds
 * the top one.
 */
using System.Collections.Generic;

internal class GreaterThanOperation : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double b = esg(stack.Pop());
        double v = esg(stack.Pop());
        stack.Push(v > b);
    }
}
