/*
 * Pushes the boolean true, boxed as an object, onto the caller's stack.
 */
using System.Collections.Generic;

internal class PushTrueInstruction : StackInstruction, IStackEvaluator
{
    public PushTrueInstruction()
    {
    }

    public override void PushTrue(Stack<object> stack)
    {
        stack.Push(true);
    }
}
