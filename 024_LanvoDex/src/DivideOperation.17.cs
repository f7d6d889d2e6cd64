/*
 * Pops the divisor and then the dividend, so the operand pushed first is divided by the one pushed
 * last.
 */
using System.Collections.Generic;

internal class DivideOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> OperandStack)
    {
        double num2 = GetOperand(OperandStack.Pop());
        double num1 = GetOperand(OperandStack.Pop());

        OperandStack.Push(num1 / num2);
    }
}
