/*
 * Typed text-indent property. Its value is a single length, taken from whatever is left after the
 * shared value handling consumes its terms.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextIndentProperty : TypedStyleProperty<CssTextIndent>
{
    internal TextIndentProperty(TokenReader property, IList<TokenReader> termList)
        : base(PropertyType.TextIndent, property, termList)
    {
    }

    internal TextIndentProperty(CssTextIndent value)
        : base(PropertyType.TextIndent, value)
    {
    }

    private TextIndentProperty()
    {
    }

    /// <summary>
    /// The Value helper loads the terms and splits them into UsedTerms, which are handed to the
    /// base DoLoad, and a Remainder. The Remainder must parse as a length, otherwise parsing fails
    /// on that remainder. The result keeps both the remainder token and the parsed length.
    /// </summary>
    internal override CssTextIndent TypedValue(IList<TokenReader> termList)
    {
        Value nvalue = new Value(Property, termList);
        nvalue.Load();
        base.DoLoad(nvalue.UsedTerms);

        CssLength back;
        if (!new LengthParser().Parse(nvalue.Remainder, out back))
        {
            throw new CssParseException(nvalue.Remainder);
        }

        return new CssTextIndent(nvalue.Remainder, back);
    }

    protected override TypedStyleProperty<CssTextIndent> CreateInstance()
    {
        return new TextIndentProperty();
    }

    public static TextIndentProperty Default
    {
        // The default wraps CssTextIndent.Instance() in a new property on every call.
        get { return new TextIndentProperty(CssTextIndent.Instance()); }
    }
}
