using System;
using System.Collections.Generic;

/// <summary>
/// This is the Floor Action
/// </summary>
internal class FloorOperation : ArgumentConverterBase, IStackVisitor
{
    #region IStackVisitor Members
    /// <summary>
    /// Applies this to the specified state.
    /// </summary>
    /// <param name="state">The state.</param>
    public override void ProcessStack(Stack<Object> state)
    {
        state.Push(Math.Floor(ConvertNumeric(state.Pop())));
    }
    #endregion
}
// class FloorOperation
