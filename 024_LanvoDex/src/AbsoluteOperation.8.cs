using System;
using System.Collections.Generic;

/// <summary>
/// Abs arithmetic operator element.
/// </summary>
class AbsoluteOperation : OperationBase, IStackOperation
{
    #region Public Methods

    /// <summary>
    /// Performs the Execute operation.
    /// </summary>
    /// <param name="stack">Stack containing value to process.</param>
    public override void Execute(Stack<Object> stack)
    {
        stack.Push(Math.Abs(ToNumber(stack.Pop())));
    }

    #endregion
}
