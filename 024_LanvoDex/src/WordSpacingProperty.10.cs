/*
 * Represents the CSS word-spacing property on CssProperty3 over CssValue, built either from a
 * parsed term with further terms or from a single value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordSpacingProperty : CssProperty3<CssValue>
{
    internal WordSpacingProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.WordSpacing, A_0, A_1) { }
    internal WordSpacingProperty(CssValue A_0) : base(PropertyType.WordSpacing, A_0) { }
    private WordSpacingProperty() : base() { }

    /// <summary>
    /// Uses the private parameterless constructor, so the base class gets a blank property of this
    /// same type.
    /// </summary>
    protected override CssProperty3<CssValue> CreateEmpty()
    {
        return new WordSpacingProperty();
    }

    /// <summary>
    /// Builds the property from CssValue.wqj().
    /// </summary>
    public static WordSpacingProperty CreateWordSpacing()
    {
        return new WordSpacingProperty(CssValue.wqj());
    }
}
