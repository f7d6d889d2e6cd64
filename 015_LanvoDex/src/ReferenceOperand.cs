using System;
using System.Collections.Generic;

/// <summary>
/// This is a reference action. Pushes the referenced name operand.
/// </summary>
internal class ReferenceOperand : ArgumentConverterBase, IStackVisitor
{
    private StringOperand pOperand;

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:ReferenceOperand"/> class.
    /// </summary>
    /// <param name="operand">The referenced operand.</param>
    public ReferenceOperand(StringOperand operand)
    {
        this.pOperand = operand;
    }
    #endregion

    #region IStackVisitor Members
    /// <summary>
    /// Applies the specified state.
    /// </summary>
    /// <param name="state">The state.</param>
    public override void ProcessStack(Stack<Object> state)
    {
        state.Push(this.pOperand);
    }
    #endregion
}
// class ReferenceOperand
