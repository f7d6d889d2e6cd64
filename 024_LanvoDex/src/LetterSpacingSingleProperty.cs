/*
 * Declares letter-spacing as a NormalValue. This class adds no Parse override, so term parsing is
 * left to the base class. The default is the initial length value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// http://w3.org/TR/CSS21/text.html#letter-spacing-props
/// </summary>
internal class LetterSpacingSingleProperty : CssPropertyGeneric<NormalValue>
{
    /// <summary>
    /// Keeps the property type, the source term and its term list for the base class.
    /// </summary>
    internal LetterSpacingSingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.LetterSpacing, term, listTerms)
    {

    }

    private LetterSpacingSingleProperty()
    {
    }

    internal LetterSpacingSingleProperty(NormalValue value)
        : base(PropertyType.LetterSpacing, value)
    {

    }
    #region Overrides of CssPropertyGeneric<NormalValue>
    /// <summary>
    /// Returns a blank instance of this type through the private constructor.
    /// </summary>
    protected override CssPropertyGeneric<NormalValue> CreateInstance()
    {
        return new LetterSpacingSingleProperty();
    }

    public static LetterSpacingSingleProperty Default
    {
        // Builds a new declaration on every read, so no caller shares the default.
        get { return new LetterSpacingSingleProperty(NormalValue.InitialLengthValue); }
    }
    #endregion
}
