/*
 * Pops two values as doubles and pushes whether the deeper value is less than or equal to the top
 * one.
 */
using System.Collections.Generic;

internal class LessOrEqualOperator : OperationBase, IOperation
{
    // Methods
    public override void Serialize(Stack<object> stack)
    {
        double a = this.ConvertToDouble(stack.Pop());
        double num2 = this.ConvertToDouble(stack.Pop());
        // If 3 is pushed and then 5, a is 5 and num2 is 3, so true is pushed.
        stack.Push(num2 <= a);
    }

    void IOperation.Serialize(Stack<object> stack)
    {
        this.Serialize(stack);
    }
}
