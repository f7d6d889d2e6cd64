/*
 * Pops the top stack value, converts it through the base class's ConvertToDouble, and pushes that
 * double back.
 */
using System.Collections.Generic;

internal class CurveOperator : OperationBase, IOperation
{
    // Methods
    public override void Serialize(Stack<object> stack)
    {
        stack.Push(this.ConvertToDouble(stack.Pop()));
    }

    void IOperation.Serialize(Stack<object> stack)
    {
        this.Serialize(stack);
    }
}
