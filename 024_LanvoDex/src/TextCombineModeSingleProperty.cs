/*
 * Declares text-combine-mode as a CssProperty over TextCombineMode. Parsing is left to the base
 * class. The default is Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextCombineModeSingleProperty : CssProperty<TextCombineMode>
{
    /// <summary>
    /// Keeps the property type, the source term and its term list for the base class.
    /// </summary>
    internal TextCombineModeSingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.TextCombineMode, term, listTerms)
    {

    }

    internal TextCombineModeSingleProperty(TextCombineMode value)
        : base(PropertyType.TextCombineMode, value)
    {

    }

    private TextCombineModeSingleProperty()
    {
    }

    /// <summary>
    /// Builds a new Auto declaration on every read, so callers never share it.
    /// </summary>
    public static TextCombineModeSingleProperty Default
    {
        get
        {
            return new TextCombineModeSingleProperty(TextCombineMode.Auto);
        }
    }

    #region Overrides of CssPropertyGeneric<CssValue<TextCombineMode>>

    /// <summary>
    /// Returns a blank instance of this type through the private constructor.
    /// </summary>
    protected override CssPropertyGeneric<CssValue<TextCombineMode>> CreateInstance()
    {
        return new TextCombineModeSingleProperty();
    }

    #endregion
}
