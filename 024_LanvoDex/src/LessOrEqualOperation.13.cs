/*
 * Pops two values, converts each with hum, and pushes whether the earlier-pushed value is at most
 * the later one.
 */
using System.Collections.Generic;
using Spire.License;

internal class LessOrEqualOperation : StackOperation, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double x = hum(stack.Pop());
        double y = hum(stack.Pop());

        stack.Push((object)(y <= x));
    }
}
