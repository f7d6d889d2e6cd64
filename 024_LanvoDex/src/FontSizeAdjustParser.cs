/*
 * Reads the font-size-adjust property as one floating-point number and stores it in a
 * CssPerspectiveValue; CreateDefault supplies the initial value instead of parsing.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Handle the font-size-adjust properties.
/// </summary>
/// <remarks>
/// Reference: http://www.w3.org/TR/WD-font-combo/
/// </remarks>
internal class FontSizeAdjustParser
    : CssProperty<CssPerspectiveValue>
{
    #region Constructs

    internal FontSizeAdjustParser(CssValue2 token, IList<CssValue2> value)
        : base(PropertyType.FontSizeAdjust, token, value)
    {
    }

    internal FontSizeAdjustParser(CssPerspectiveValue value)
        : base(PropertyType.FontSizeAdjust, value)
    {
    }

    private FontSizeAdjustParser()
    {
    }

    #endregion

    /// <summary>
    /// NumberParser is built over the property token and all value tokens, and GetFloatNumber
    /// yields the number. No range check is made here, so the value is kept exactly as NumberParser
    /// returns it.
    /// </summary>
    internal override CssPerspectiveValue ParseValues(IList<CssValue2> value)
    {
        var sizeAdjustdata = new NumberParser(GetToken(), value);
        return new CssPerspectiveValue(sizeAdjustdata.GetFloatNumber());
    }

    protected override CssProperty<CssPerspectiveValue> CreateParser()
    {
        return new FontSizeAdjustParser();
    }

    #region Default

    /// <summary>
    /// Creates a parser holding the initial value of <see cref="CssPerspectiveValue"/>.
    /// </summary>
    public static FontSizeAdjustParser CreateDefault()
    {
        return new FontSizeAdjustParser(
            CssPerspectiveValue.CreateInitial());
    }

    #endregion
}
