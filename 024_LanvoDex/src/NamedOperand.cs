/*
 * Resolves an operator name through NameTable2 once, at construction. Each Invoke then passes that
 * stored operation and the stack back to NameTable2.
 */
using System;
using System.Collections.Generic;

internal partial class NamedOperand : OperatorBase, IStackConsumer
{
    #region Constructors
    public NamedOperand(string name)
    {
        // Both null and empty names are rejected with ArgumentNullException.
        if ((name == null) || (name == String.Empty))
            throw new ArgumentNullException("name");
        m_operation = NameTable2.Lookup(name);
    }
    #endregion
    #region Methods
    public override void Invoke(Stack<object> stack)
    {
        NameTable2.Invoke(m_operation, stack);
    }
    #endregion
}
