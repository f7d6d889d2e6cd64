using System;
using System.Collections.Generic;

/// <summary>
/// the class to calculate the Abs operator
/// </summary>
internal class AbsoluteOperator : OperatorBase, IStackOperation
{
    #region methods

    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push(Math.Abs(base.gzi(stack.Pop())));
    }
    #endregion

    #region .ctor

    public AbsoluteOperator()
    { }

    #endregion
}
