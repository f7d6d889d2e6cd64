/*
 * Pops two operands, converts each with ToNumber, and pushes their product as a double.
 */
using System.Collections.Generic;

internal class MultiplyOperator : Operator, IEvaluable
{
    public override void Execute(Stack<object> stack)
    {
        double b = ToNumber(stack.Pop());
        double a = ToNumber(stack.Pop());
        stack.Push(a * b);
    }
}
