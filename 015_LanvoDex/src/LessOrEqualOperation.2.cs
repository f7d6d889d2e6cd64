/*
 * Pops the top two values as doubles and pushes whether the lower one is less than or equal to the
 * top one.
 */
using System.Collections.Generic;

class LessOrEqualOperation : ActionOperandBase, IStackConsumer
{
    public override void PerformOperation(Stack<object> stack)
    {
        double y = ToDouble(stack.Pop());
        double x = ToDouble(stack.Pop());
        stack.Push(x <= y);

    }
}
