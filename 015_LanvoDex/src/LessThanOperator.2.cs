/*
 * Pops the right operand first, then the left, converts both to double and pushes whether left is
 * less than right.
 */
using System.Collections.Generic;

internal class LessThanOperator : ActionOperandBase, IStackConsumer
{
    public override void PushAll(Stack<object> stack)
    {
        double right = ToDouble(stack.Pop());
        double left = ToDouble(stack.Pop());
        stack.Push((object)(left < right));
    }
}
