using System;
using System.Collections.Generic;

internal class CeilingOperation : StackOperation, IStackOperation
{
    /// <summary>
    /// Execute the command.
    /// </summary>
    /// <param name="stack">The operand stack.</param>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Ceiling(this.hja(stack.Pop())));
    }
}
