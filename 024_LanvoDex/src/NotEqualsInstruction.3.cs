/*
 * Replaces the top two stack values with a boolean that is true when they differ.
 */
using System;
using System.Collections.Generic;

internal class NotEqualsInstruction : StackInstruction, IStackInstruction
{
    public override void ParseInstruction(Stack<object> paramStack)
    {
        paramStack.Push((object)!paramStack.Pop().Equals(paramStack.Pop()));
    }
}
