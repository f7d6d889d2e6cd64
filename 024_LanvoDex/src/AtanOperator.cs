/*
 * Pops two numbers and pushes the arctangent of their quotient in degrees.
 */
using System;
using System.Collections.Generic;

internal class AtanOperator : OperationBase, IOperation
{
    public override void Execute(Stack<object> A_0)
    {
        // The top value divides the one below it; 1 over 1 gives 45.
        double num2 = ToDouble(A_0.Pop());
        double num = ToDouble(A_0.Pop());
        A_0.Push(Math.Atan(num / num2) * 180f / Math.PI);
    }
}
