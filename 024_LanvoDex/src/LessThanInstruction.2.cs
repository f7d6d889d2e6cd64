using System;
using System.Collections.Generic;

/// <summary>
/// PostScript less operator.
/// </summary>
internal class LessThanInstruction : StackOperationBase, IStackOperation
{
    /// <summary>
    /// Executes this operator.
    /// </summary>
    /// <param name="stack">Stack to use.</param>
    public override void Execute(Stack<Object> stack)
    {
        // The top value is the right operand: for "2 3 lt", i is 3, j is 2, giving true.
        double i = (double)(ᜀ(stack.Pop()));
        double j = (double)(ᜀ(stack.Pop()));
        stack.Push(j < i);
    }
}
