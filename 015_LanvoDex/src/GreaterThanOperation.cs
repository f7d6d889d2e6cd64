/*
 * Pops two values, converts both to numbers, and pushes true when the one pushed earlier is
 * greater than the top one.
 */
using System.Collections.Generic;

internal class GreaterThanOperation : ArgumentConverterBase, IStackVisitor
{
    // Methods
    public override void ProcessStack(Stack<object> A_0)
    {
        double num1 = ConvertNumeric(A_0.Pop());
        double num2 = ConvertNumeric(A_0.Pop());
        A_0.Push(num2 > num1);
    }
}
