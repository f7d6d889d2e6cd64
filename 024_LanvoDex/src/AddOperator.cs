/*
 * Pops the top two stack values, converts both to double and pushes their sum, so the stack
 * shrinks by one.
 */
using System.Collections.Generic;

internal class AddOperator : StackOperation, IStackConsumer
{
    public override void Execute(Stack<object> parameters)
    {
        object rightOperand = parameters.Pop();
        object leftOperand = parameters.Pop();

        double right = ToDouble(rightOperand);

        double left = ToDouble(leftOperand);

        parameters.Push(left + right);
    }
}
