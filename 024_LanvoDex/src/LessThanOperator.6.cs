/*
 * Pops two operands as doubles and pushes true when the one pushed first is smaller.
 */
using System.Collections.Generic;

internal class LessThanOperator : OperationBase, IStackOperation
{

    public override void Execute(Stack<object> stack)
    {
        double a = ToDouble(stack.Pop());
        double b = ToDouble(stack.Pop());

        stack.Push((b < a));
    }
}
