/*
 * Replaces the top stack value with its base-10 logarithm.
 */
#pragma warning disable
using System;

internal class Log10Operation : StackOperation, IStackInstruction
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // Zero yields negative infinity; negative inputs yield NaN rather than throwing.
        stack.Push(System.Math.Log10(gvf(stack.Pop())));
    }
}
