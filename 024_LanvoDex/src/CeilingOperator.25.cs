using System;
using System.Collections.Generic;

#pragma warning disable 1591, 0693, 1572, 1573, 1584, 1587, 1734

/// <summary>
/// Implementation of PDF postscript ceil operator.
/// </summary>
internal class CeilingOperator : OperatorBase, IOperator
{
    /// <summary>
    /// Rounds up to integer.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Ceiling(gxv(stack.Pop())));
    }
}
