/*
 * Declares text-align as a CssProperty over TextAlign. It offers two ready defaults, left and
 * right, instead of a single one. Parsing is left to the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextAlignSingleProperty : CssProperty<TextAlign>
{
    /// <summary>
    /// Keeps the property type, the source term and its term list for the base class.
    /// </summary>
    internal TextAlignSingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.TextAlign, term, listTerms)
    {
    
    }

    internal TextAlignSingleProperty(TextAlign value)
        : base(PropertyType.TextAlign, value)
    {

    }

    private TextAlignSingleProperty()
    {
    }

    /// <summary>
    /// Each default property builds a new object on every read.
    /// </summary>
    public static TextAlignSingleProperty DefaultLeft
    {
        get { return new TextAlignSingleProperty(TextAlign.Left); }
    }

    public static TextAlignSingleProperty DefaultRight
    {
        get { return new TextAlignSingleProperty(TextAlign.Right); }
    }

    #region Overrides of CssPropertyGeneric<CssValue<TextAlign>>

    /// <summary>
    /// Returns a blank instance of this type for the base class, using the private constructor.
    /// </summary>
    protected override CssPropertyGeneric<CssValue<TextAlign>> CreateInstance()
    {
        return new TextAlignSingleProperty();
    }

    #endregion
}
