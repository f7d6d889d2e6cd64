/*
 * Wraps a TextOperand so that Push places that TextOperand object itself onto the write stack.
 */
using System.Collections.Generic;

internal partial class OperandReference : OperandBase, IOperand
{
    #region Construction
    public OperandReference(TextOperand destination)
    {
        this.m_dest = destination;
    }
    #endregion
    public override void Push(Stack<object> writeStack)
    {
        writeStack.Push(this.m_dest);
    }
}
