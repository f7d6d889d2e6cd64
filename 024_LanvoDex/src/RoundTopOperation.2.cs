/*
 * Replaces the top stack value with its rounded value.
 */
using System;
using System.Collections.Generic;

internal class RoundTopOperation : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // Math.Round rounds halves to even, so 2.5 becomes 2.
        stack.Push(Math.Round(__n5feceb66ffc86f38d952786c(stack.Pop())));
    }
}
