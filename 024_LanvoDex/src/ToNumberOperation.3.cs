/*
 * Pops the top value and pushes back its boxed double conversion produced by hja.
 */
using System.Collections.Generic;

internal class ToNumberOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        stack.Push((object) hja(stack.Pop()));
    }
}
