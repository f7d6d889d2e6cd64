using System.Collections.Generic;

/// <summary>
/// Pushes the value true onto the operand stack.
/// </summary>
internal class TrueOperator : sprᶆ, sprḑ
{
    #region override methods

    /// <summary>
    /// Push flag.
    /// </summary>
    /// <param name="operands"></param>
    public override void ᜌ(Stack<object> operands)
    {
        operands.Push(true);
    }
    #endregion

    #region sprḑ Members

    void sprḑ.ᜌ(Stack<object> operands)
    {
        this.ᜌ(operands);
    }

    #endregion
}
