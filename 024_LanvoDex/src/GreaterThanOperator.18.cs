/*
 * Pops two operands, converts both to reals and pushes true when the deeper operand is greater
 * than the top one.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> buf)
    {
        object output;
        object b = buf.Pop();
        object a = buf.Pop();

        double aVal = ToReal(a);
        double bVal = ToReal(b);

        output = aVal > bVal;
        buf.Push(output);
    }
}
