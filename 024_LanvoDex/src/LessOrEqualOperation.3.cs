/*
 * Pops two values, converts both with hja, and pushes whether the deeper value is less than or
 * equal to the top value.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double a = hja(stack.Pop());
        double b = hja(stack.Pop());
        stack.Push((object) (b <= a));
    }
}
