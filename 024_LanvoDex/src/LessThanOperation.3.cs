/*
 * Pops two operands and pushes a Boolean comparison result.
 */
using System.Collections.Generic;

internal class LessThanOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> A_0)
    {
        double a = ᜀ(A_0.Pop());
        double b = ᜀ(A_0.Pop());
        // The top value is the right operand: pushing 3 then 5 gives a=5, b=3, so true.
        A_0.Push(b < a);
    }
}
