/*
 * Replaces the top stack value with the result of passing it through hum.
 */
using System.Collections.Generic;
using Spire.License;

internal class NumericConversion : StackOperation, IStackConsumer
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push((object)hum(stack.Pop()));
    }
}
