/*
 * Replaces the top stack value with its rounded value.
 */
using System;
using System.Collections.Generic;

internal class RoundOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // Midpoints round to even, so 2.5 gives 2.
        stack.Push(Math.Round(hbo(stack.Pop())));
    }
}
