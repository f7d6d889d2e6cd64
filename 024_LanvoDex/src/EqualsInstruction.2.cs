using System.Collections.Generic;

/// <summary>
/// Compares the two topmost values of the stack for equality.
/// </summary>
internal class EqualsInstruction : StackInstruction, IStackInstruction
{
    /// <summary>
    /// Reads the given stack and push the result to the stack
    /// </summary>
    /// <param name="stack">the given stack</param>
    public override void Read(Stack<object> stack)
    {
        stack.Push(stack.Pop().Equals(stack.Pop()));
    }

    public EqualsInstruction()
    {
    }
}
