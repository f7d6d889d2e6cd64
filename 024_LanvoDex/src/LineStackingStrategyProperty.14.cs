using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Line-stacking-strategy.
/// </summary>
internal class LineStackingStrategyProperty : CssPropertyBase<LineStackingStrategy>
{
    #region Constructors

    /// <summary>
    /// Constructor with parse action.
    /// </summary>
    /// <param name="tokens">Tokens to deal with.</param>
    internal LineStackingStrategyProperty(CssTerm term, IList<CssTerm> tokens)
        : base(PropertyType.LineStackingStrategy, term, tokens)
    { }

    /// <summary>
    /// Constructor with value.
    /// </summary>
    /// <param name="value">Value of line-stacking-strategy.</param>
    internal LineStackingStrategyProperty(LineStackingStrategy value)
        : base(PropertyType.LineStackingStrategy, value)
    { }

    /// <summary>
    /// Default constructor.
    /// </summary>
    private LineStackingStrategyProperty() { }

    #endregion

    protected override PropertyBase<CascadedValue<LineStackingStrategy>> CreateProperty()
    {
        return new LineStackingStrategyProperty();
    }

    /// <summary>
    /// Gets default value.
    /// </summary>
    public static LineStackingStrategyProperty CreateDefault()
    {
        return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
    }
}
