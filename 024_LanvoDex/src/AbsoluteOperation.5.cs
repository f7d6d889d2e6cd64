/*
 * Pops one operand, converts it with GetOperand, and pushes its absolute value as a double.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> OperandStack)
    {
        double result = GetOperand(OperandStack.Pop());

        OperandStack.Push(Math.Abs(result));
    }
}
