/*
 * Divides the second-from-top value by the top value, which is popped first, and pushes the
 * quotient.
 */
using System.Collections.Generic;

internal class DivideOperator : OperationBase, IStackOperation
{
    public override void execute(Stack<object> stack)
    {
        double operand2 = GetRealValue(stack.Pop());
        double operand1 = GetRealValue(stack.Pop());
        stack.Push(operand1 / operand2);
    }
}
