using System;
using System.Collections.Generic;

/// <summary>
/// Ceil arithmetic operator element.
/// </summary>
class CeilingOperation : OperationBase, IStackOperation
{
    #region Public Methods

    /// <summary>
    /// Performs the Execute operation.
    /// </summary>
    /// <param name="stack">Stack containing value to process.</param>
    public override void Execute(Stack<Object> stack)
    {
        stack.Push(Math.Ceiling(ToNumber(stack.Pop())));
    }

    #endregion
}
