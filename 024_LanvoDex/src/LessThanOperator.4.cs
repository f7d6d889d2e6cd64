/*
 * Compares the top two stack values with less-than and pushes the boolean result.
 */
using System.Collections.Generic;

internal class LessThanOperator : OperationBase, IOperation
{
    public override void ApplyLessThan(Stack<object> stack)
    {
        double num = ᜀ(stack.Pop());
        double num2 = ᜀ(stack.Pop());
        // The value pushed earlier is the left operand.
        stack.Push(num2 < num);
    }
}
