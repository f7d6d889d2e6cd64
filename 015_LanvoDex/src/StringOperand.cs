using System;
using System.Collections.Generic;

/// <summary>
/// This is a named action.
/// </summary>
internal partial class StringOperand : ArgumentConverterBase, IStackVisitor
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:StringOperand"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    public StringOperand(string name)
    {
        if (name == null)
            throw new ArgumentNullException("name");
        if (name == String.Empty)
            throw new ArgumentNullException("name");

        this.pName = StringTable.Tokenize(name);
    }
    #endregion

    #region IStackVisitor Members
    /// <summary>
    /// Applies the specified state.
    /// </summary>
    /// <param name="state">The state.</param>
    public override void ProcessStack(Stack<Object> state)
    {
        StringTable.EvaluateTokens(pName, state);
    }
    #endregion
}
// class StringOperand
