using System;
using System.Collections.Generic;

/// <summary>
/// the class to calculate the Ceil operator
/// </summary>
internal class CeilingOperator : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Ceiling(base.gzi(stack.Pop())));
    }

    #region .ctor

    public CeilingOperator()
    { }

    #endregion
}
