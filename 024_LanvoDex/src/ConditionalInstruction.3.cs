/*
 * Picks one of two executable nodes using a boolean popped from the stack, then runs that node
 * against the same stack.
 */
using System.Collections.Generic;

internal class ConditionalInstruction : StackInstruction, IStackInstruction
{
    public override void ParseInstruction(Stack<object> paramStack)
    {
        // The pops come in reverse push order, so the condition was pushed first.
        object second = paramStack.Pop();
        object first = paramStack.Pop();
        object condition = paramStack.Pop();
        if((bool)condition)
        {
            ((ExecutableNode)first).ParseInstruction(paramStack);
            return;
        }
        ((ExecutableNode)second).ParseInstruction(paramStack);
    }
}
