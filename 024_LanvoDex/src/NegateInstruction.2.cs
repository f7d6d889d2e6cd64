using System;
using System.Collections.Generic;

/// <summary>
/// PostScript negation operator.
/// </summary>
internal class NegateInstruction : StackOperationBase, IStackOperation
{
    /// <summary>
    /// Executes this operator.
    /// </summary>
    /// <param name="stack">Stack to use.</param>
    public override void Execute(Stack<Object> stack)
    {
        // Pushes a double whatever numeric type went in; an empty stack makes Pop throw
        // InvalidOperationException.
        stack.Push(-(double)(ᜀ(stack.Pop())));
    }
}
