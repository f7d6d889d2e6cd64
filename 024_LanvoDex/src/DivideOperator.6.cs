/*
 * Pops two values and pushes the lower one divided by the top one.
 */
using System.Collections.Generic;

internal class DivideOperator : OperationBase, IOperation
{
    public override void Execute(Stack<object> A_0)
    {
        // The top value is the divisor, so pushing 8 then 2 yields 4.
        double num = ToDouble(A_0.Pop());
        double num2 = ToDouble(A_0.Pop());
        A_0.Push(num2 / num);
    }
}
