/*
 * Pops A from the top and B beneath it, then pushes whether B exceeds A.
 */
using System;
using System.Collections.Generic;

internal class GreaterThanOperator : Operation, IArithmeticOperation
{
    public override void Execute(Stack<object> operands)
    {
        double A = Double(operands.Pop());
        double B = Double(operands.Pop());
        operands.Push(B > A);
    }
}
