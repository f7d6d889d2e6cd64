using LanvoDex.General.Paper.Css.Dom;
using LanvoDex.General.Paper.Utility;
using LanvoDex.General.Paper.Collections.NEnumerable;
using LanvoDex.General.Paper.Css.Exceptions;

/// <summary>
/// Expression whose value is the first operand minus the second.
/// </summary>
internal class DifferenceExpression : ComposedSelector
{
    #region Constructors (1) 

    /// <summary>
    /// Initializes a new instance of the <see cref="DifferenceExpression"/> class.
    /// By <paramref name="selector1"/> and <paramref name="selector2"/>.
    /// </summary>
    /// <param name="selector1">The selector1.</param>
    /// <param name="selector2">The selector2.</param>
    public DifferenceExpression(ISelector selector1, ISelector selector2)
        : base(selector1, selector2)
    {
    }

    #endregion Constructors 

    #region Methods (2) 

    /// <summary>
    /// Evaluates the expression for the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>The difference of both operands.</returns>
    protected internal override double Evaluate( ISelectorContext context )
    {
        return Selector1.Evaluate(context) - Selector2.Evaluate(context);
    }

    /// <summary>
    /// Converts to text.
    /// </summary>
    /// <returns>The text representation of the current object.</returns>
    public override string ToText()
    {
        return Selector1 + ":not(" + Selector2;
    }

    #endregion Methods 
}
