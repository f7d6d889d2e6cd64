using System;
using System.Collections.Generic;

internal class GreaterThanOperation : StackInstruction, IStackOperation
{
    #region IStackOperation Members

    /// <summary>
    /// Apply the operator greater command to the stack
    /// </summary>
    /// <param name="stack">Stack to alter</param>
    public override void Execute(Stack<Object> stack)
    {
        double numberOne = hbc(stack.Pop());
        double numberTwo = hbc(stack.Pop());
        stack.Push(numberTwo > numberOne);
    }
    #endregion
}
