using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Defines the parser for bottom property.
/// </summary>
/// <remarks>
/// http://www.w3.org/TR/CSS2/visuren.html#propdef-bottom
/// </remarks>
internal class BottomParser
    : CssProperty<BottomValue>
{
    #region Construct

    internal BottomParser(CssValue2 token, IList<CssValue2> value)
        : base(PropertyType.Bottom, token, value)
    {
    }

    internal BottomParser(BottomValue value)
        : base(PropertyType.Bottom, value)
    {
    }

    private BottomParser()
    {
    }

    #endregion

    #region CssProperty Members

    protected override CssProperty<BottomValue> CreateParser()
    {
        return new BottomParser();
    }

    #endregion

    #region Default

    /// <summary>
    /// Creates a parser holding the initial value of <see cref="BottomValue"/>.
    /// </summary>
    public static BottomParser CreateDefault()
    {
        return new BottomParser(
            BottomValue.CreateInitial());
    }

    #endregion
}
