using System.Collections.Generic;

#pragma warning disable 1591, 0693, 1572, 1573, 1584, 1587, 1734

/// <summary>
/// Implementation of the PDF PostScript division operator.
/// </summary>
internal class DivideOperator : OperatorBase, IOperator
{
    /// <summary>
    /// Makes a real division.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        var v1 = gxv(stack.Pop());
        var v2 = gxv(stack.Pop());
        stack.Push(v2 / v1);
    }
}
