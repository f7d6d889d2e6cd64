/*
 * Replaces the top two stack values with whether the lower one is at most the upper one.
 */
using System.Collections.Generic;

internal class LessOrEqualOp : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        double right = ToDouble(stack.Pop());
        double left = ToDouble(stack.Pop());
        stack.Push(left <= right);
    }
}
