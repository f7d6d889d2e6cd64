using System.Collections.Generic;

/// <summary>
/// the operator to divide the second operand by the top one
/// </summary>
internal class DivideOperator : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double divisor = base.gzi(stack.Pop());

        double dividend = base.gzi(stack.Pop());

        stack.Push(dividend / divisor);
    }

    #region .ctor

    public DivideOperator()
    { }

    #endregion
}
