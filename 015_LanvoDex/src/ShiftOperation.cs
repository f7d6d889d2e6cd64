using System;
using System.Collections.Generic;

/// <summary>
/// This is shift right action. 
/// </summary>
internal class ShiftOperation : ArgumentConverterBase, IStackVisitor
{
    #region IStackVisitor Members
    /// <summary>
    /// Apply this to the specified state.
    /// </summary>
    /// <param name="state">The state.</param>
    public override void ProcessStack(Stack<Object> state)
    {
        int numShift = (int)ConvertNumeric(state.Pop());
        int number = (int)ConvertNumeric(state.Pop());
        if (numShift > 0)
            state.Push(number >> numShift);
        else
            state.Push(number << -numShift);
    }

    #endregion
}
// class ShiftOperation
