/*
 * Replaces the top stack value with its value rounded to a whole number.
 */
using System;
using System.Collections.Generic;

internal class RoundOperation : StackOperationBase, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        // Midpoints round to the nearest even number, so 2.5 becomes 2 and 3.5 becomes 4.
        stack.Push(Math.Round(gvj(stack.Pop())));
    }
}
