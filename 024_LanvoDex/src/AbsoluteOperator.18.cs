using System;
using System.Collections.Generic;

#pragma warning disable 1591, 0693, 1572, 1573, 1584, 1587, 1734

/// <summary>
/// Implementation of "abs" PDF postscript operator.
/// </summary>
internal class AbsoluteOperator : OperatorBase, IOperator
{
    /// <summary>
    /// Implementation of the "abs" operator.
    /// </summary>
    /// <param name="stack">Holds the "abs" operator's operands.</param>
    /// <remarks>The result of the operation is placed as stack's top object.</remarks>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Abs(gxv(stack.Pop())));
    }
}
