/*
 * Pops the divisor, then the dividend, and pushes their floating-point remainder, so pushing 7
 * then 3 yields 1.
 */
using System.Collections.Generic;

internal class ModuloOperation : StackOperation, IArithmeticOperation
{
    public override void Execute(Stack<object> A_0)
    {
        double num = ToDouble(A_0.Pop());
        double num2 = ToDouble(A_0.Pop());
        A_0.Push((double) (num2 % num));
    }
}
