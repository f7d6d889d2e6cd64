using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Defines the parser for the BorderTopWidth property.
/// </summary>
internal class BorderTopWidthParser
    : CssProperty<CssValue>
{
    #region Constructs

    internal BorderTopWidthParser(CssValue2 token, IList<CssValue2> value)
        : base(PropertyType.BorderTopWidth, token, value)
    {
    }

    internal BorderTopWidthParser(CssValue value)
        : base(PropertyType.BorderTopWidth, value)
    {
    }

    private BorderTopWidthParser()
    {
    }

    #endregion

    #region CssProperty Members

    protected override CssProperty<CssValue> CreateParser()
    {
        return new BorderTopWidthParser();
    }

    #endregion

    #region Default

    /// <summary>
    /// Creates a parser holding the initial border top width value.
    /// </summary>
    public static BorderTopWidthParser CreateDefault()
    {
        return new BorderTopWidthParser(
            CssValue.CreateInitial());
    }

    #endregion
}
