using System;
using System.Collections.Generic;

/// <summary>
/// This is logarithm action
/// </summary>
internal class LogOperation : ArgumentConverterBase, IStackVisitor
{
    #region IStackVisitor Members
    /// <summary>
    /// Apply this to the specified state.
    /// </summary>
    /// <param name="state">The state.</param>
    public override void ProcessStack(Stack<Object> state)
    {
        double temp = ConvertNumeric(state.Pop());

        state.Push(Math.Log(temp, Math.E));
    }

    #endregion
}
// class LogOperation
