/*
 * Pushes the boolean false onto the operand stack when run.
 */
using System.Collections.Generic;

internal class FalseOperation : Operation, IInstruction
{
    public override void PushFalse(Stack<object> stack)
    {
        stack.Push(false);
    }
}
