/*
 * Replaces the top two stack values with their quotient; the value pushed earlier is the dividend.
 */
using System.Collections.Generic;

internal class DivideOperator : StackOperation, IStackInstruction
{
    public override void Execute(Stack<object> stack)
    {
        double divisor = gvf(stack.Pop());
        double dividend = gvf(stack.Pop());
        // Double division does not throw on a zero divisor and yields infinity or NaN instead.
        stack.Push(dividend / divisor);
    }

    public DivideOperator()
    {
    }
}
