using System;
using System.Collections.Generic;

/// <summary>
/// PostScript false operator.
/// </summary>
internal class FalseInstruction : StackOperationBase, IStackOperation
{
    /// <summary>
    /// Executes this operator.
    /// </summary>
    /// <param name="stack">Stack to use.</param>
    public override void Execute(Stack<Object> stack)
    {
        // Consumes nothing, so it also runs on an empty stack.
        stack.Push(false);
    }
}
