/*
 * Pushes a boxed false onto the operand stack, reading nothing from it.
 */
using System.Collections.Generic;

internal class FalseOperator : ActionOperandBase, IStackConsumer
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push((object)false);
    }
}
