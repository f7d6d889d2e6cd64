using System;
using System.Collections.Generic;

/// <summary>
/// This is the pop action. Pops a value from stack.
/// </summary>
internal class PopOperation : ArgumentConverterBase, IStackVisitor
{
    #region IStackVisitor Members
    /// <summary>
    /// Apply this to the specified state.
    /// </summary>
    /// <param name="state">The state.</param>
    public override void ProcessStack(Stack<Object> state)
    {
        state.Pop();
    }
    #endregion
}
// class PopOperation
