/*
 * Pops the divisor, then the dividend, and pushes their quotient, so pushing 6 then 3 yields 2.
 */
using System.Collections.Generic;

internal class DivideOperator : OperationBase, IOperation
{
    public override void Run(Stack<object> stack)
    {
        double num = AsDouble(stack.Pop());
        double num2 = AsDouble(stack.Pop());
        stack.Push((num2 / num));
    }
}
