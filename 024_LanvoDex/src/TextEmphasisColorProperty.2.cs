/*
 * Represents the text-emphasis-color CSS property, built either from a parsed declaration with
 * inherited values or directly from a System.Drawing color.
 */
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisColorProperty : CssProperty3
{
    #region Constructors

    internal TextEmphasisColorProperty(CssValue declarationValue, IList<CssValue> inherits)
        : base(PropertyType.TextEmphasisColor, declarationValue, inherits)
    {
    }

    private TextEmphasisColorProperty(CssColor valueValue)
        : base(PropertyType.TextEmphasisColor, valueValue)
    {
    }

    private TextEmphasisColorProperty()
    {
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Returns a fresh instance from the parameterless constructor, so no property type or value is
    /// passed to the base.
    /// </summary>
    protected override CssProperty2<CssComponent> CreateEmpty()
    {
        return new TextEmphasisColorProperty();
    }

    #endregion

    #region Static Methods

    internal static TextEmphasisColorProperty FromColor(Color value)
    {
        return new TextEmphasisColorProperty(new CssColor(value));
    }

    /// <summary>
    /// Builds a new instance on every read, holding a CssColor made by its parameterless
    /// constructor.
    /// </summary>
    internal static TextEmphasisColorProperty Initial
    {
        get { return new TextEmphasisColorProperty(new CssColor()); }
    }

    #endregion
}
