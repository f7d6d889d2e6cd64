/*
 * Pushes the stored NamedOperand object itself onto the stack without invoking it, so evaluation
 * is left to whatever later consumes it.
 */
using System.Collections.Generic;

internal class PushValue : OperatorBase, IStackConsumer
{
    #region Fields
    private NamedOperand m_operand;
    #endregion

    #region Constructors
    public PushValue(NamedOperand operand)
    {
        m_operand = operand;
    }
    #endregion

    #region Methods
    public override void Invoke(Stack<object> stack)
    {
        stack.Push(m_operand);
    }
    #endregion
}
