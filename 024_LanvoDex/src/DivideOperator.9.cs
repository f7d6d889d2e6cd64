/*
 * Pops the divisor from the top of the stack, then the dividend, and pushes their double quotient,
 * so pushing 6 and then 3 leaves 2.
 */
using System.Collections.Generic;

internal class DivideOperator : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        double num = ToDouble(stack.Pop());
        double num2 = ToDouble(stack.Pop());
        stack.Push(num2 / num);
    }
}
