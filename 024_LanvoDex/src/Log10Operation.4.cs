/*
 * Pops the top stack value, pushes back its base-10 logarithm in its place.
 */
using System;
using System.Collections.Generic;

internal class Log10Operation : OperationBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Log10(gve(stack.Pop())));
    }
}
