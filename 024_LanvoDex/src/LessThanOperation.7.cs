/*
 * Pops right then left operand, pushing true when left is below right numerically.
 */
using System.Collections.Generic;

internal class LessThanOperation : Operation, IInstruction
{
    public override void ComputeLessThan(Stack<object> stack)
    {
        double right = ToDouble(stack.Pop());
        double left = ToDouble(stack.Pop());
        stack.Push(left < right);
    }
}
