using System;
using System.Collections.Generic;

/// <summary>
/// Replaces the top of the stack by its integer part.
/// </summary>
internal class TruncateOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        stack.Push(Math.Truncate(ToDouble(stack.Pop())));
    }
}
