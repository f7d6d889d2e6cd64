/*
 * Discards the top stack value; an empty stack makes Pop throw.
 */
using System.Collections.Generic;

internal class PopInstruction : OperatorBase, IStackConsumer
{
    public override void Invoke(Stack<object> stack)
    {
        stack.Pop();
    }
}
