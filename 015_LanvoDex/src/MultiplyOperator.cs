/*
 * Pops the right then the left operand, converts both numerically, and pushes their product.
 */
using System.Collections.Generic;

internal class MultiplyOperator : ArgumentConverterBase, IStackVisitor
{
    public override void ProcessStack(Stack<object> stack)
    {
        double right = ConvertNumeric(stack.Pop());
        double left = ConvertNumeric(stack.Pop());
        stack.Push(left * right);
    }

    public MultiplyOperator()
    {
    }
}
