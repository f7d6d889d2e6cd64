/*
 * Pops two values and pushes their exclusive or. When the lower operand is an Int32, both go
 * through double to int for a bitwise xor; otherwise both are cast to bool.
 */
using System;
using System.Collections.Generic;

internal class XorOperator : StackOperation, IStackConsumer
{
    public override void Execute(Stack<object> parameters)
    {
        object rightOperand = parameters.Pop();
        object leftOperand = parameters.Pop();

        if (leftOperand.GetType() == typeof(System.Int32))
        {
            int right = (int)ToDouble(leftOperand);
            int left = (int)ToDouble(rightOperand);
            parameters.Push(left ^ right);
        }
        else
        {
            bool right = (bool)leftOperand;
            bool left = (bool)rightOperand;
            parameters.Push(left ^ right);
        }
    }
}
