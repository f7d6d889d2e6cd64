/*
 * Pops the top stack value, runs it through gzi, and pushes its base-10 logarithm.
 */
using System;
using System.Collections.Generic;

internal class Log10Function : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
    {
        A_0.Push(Math.Log10(gzi(A_0.Pop())));
    }
}
