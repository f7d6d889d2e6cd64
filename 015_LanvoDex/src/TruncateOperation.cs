using System;
using System.Collections.Generic;

/// <summary>
/// Truncates the number on top of the stack.
/// </summary>
internal class TruncateOperation : MathFunctionOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // Truncate drops the fraction toward zero, so 2.7 gives 2 and -2.7 gives -2. The result is
        // pushed back as a number, not an integer type. Popping an empty stack throws
        // InvalidOperationException.
        stack.Push(System.Math.Truncate(ToNumber(stack.Pop())));
    }

    /// <summary>
    /// The explicit interface member forwards to the override, so calls through IStackOperation use
    /// the same behavior.
    /// </summary>
    void IStackOperation.Execute(Stack<object> stack)
    {
        Execute(stack);
    }
}
