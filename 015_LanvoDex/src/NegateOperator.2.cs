/*
 * Pops one value, converts it to double, and pushes its negation.
 */
using System.Collections.Generic;

internal class NegateOperator : ActionOperandBase, IStackConsumer
{
    public override void PushAll(Stack<object> stack)
    {
        stack.Push((object)(-ToDouble(stack.Pop())));
    }
}
