/*
 * Parses and holds the CSS clip property. ClipProperty.ParseClip reads only the first term. The
 * auto keyword sets all four sides to that same keyword term. A shape term has its inner text
 * split on commas and read as four tokens in top, right, bottom, left order, each either auto or a
 * length. ClipValue stores, for each side, the source term, a length and a keyword flag, and
 * ToCssString writes the sides back in that same order; CreateInitial builds a value whose four
 * sides are all keywords.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ClipProperty : CssPropertyBase<ClipValue>
{
    internal ClipProperty(CssTerm propertyValue, IList<CssTerm> propertyValues)
        : base(PropertyType.Clip, propertyValue, propertyValues)
    {
    }
    internal ClipProperty(ClipValue value)
        : base(PropertyType.Clip, value)
    {
    }

    private ClipProperty()
    {
    }

    /// <summary>
    /// Any terms after the first are not read. It throws a CssParseException tied to the property
    /// source when the list is empty or the first term is neither auto nor a shape.
    /// </summary>
    internal override ClipValue ParseClip(IList<CssTerm> propertyValues)
    {
        if (propertyValues.Count == 0)
        {
            throw new CssParseException(Source());
        }

        CssTerm current = propertyValues[0];
        // Auto reuses the one term for every side, so each IsXKeyword reports true and no length
        // is set.
        if (current.GetValueType() == TokenType.KeywordAuto)
        {
            ClipValue auto = new ClipValue();
            auto.SetTopKeyword(current);
            auto.SetRightKeyword(current);
            auto.SetBottomKeyword(current);
            auto.SetLeftKeyword(current);
            return auto;
        }
        if (current.GetValueType() != TokenType.KeywordShape)
        {
            throw new CssParseException(Source());
        }

        ClipValue result = new ClipValue();
        // The shape's inner text is tokenized with commas as separators; each MoveNext below moves
        // on to the next side's token.
        TokenReader array = TokenSource.Create(current.InnerText(), TokenSource.NumberType.Comma);
        // Shared by all four sides and read only after a successful parse for that side.
        CssLength length;

        array.MoveNext();
        // Top side: the auto keyword is stored as a keyword; otherwise the token must parse as a
        // length, and if it does not, the exception cites this token.
        if (array.Current().GetValueType() == TokenType.KeywordAuto)
        {
            result.SetTopKeyword(array.Current());
        }
        else if (new CssLengthParser().Parser(array.Current(), out length))
        {
            result.SetTop(array.Current(), length);
        }
        else
        {
            throw new CssParseException(array.Current());
        }

        // Right side, under the same rule as top.
        array.MoveNext();
        if (array.Current().GetValueType() == TokenType.KeywordAuto)
        {
            result.SetRightKeyword(array.Current());
        }
        else if (new CssLengthParser().Parser(array.Current(), out length))
        {
            result.SetRight(array.Current(), length);
        }
        else
        {
            throw new CssParseException(array.Current());
        }

        // Bottom side, under the same rule.
        array.MoveNext();
        if (array.Current().GetValueType() == TokenType.KeywordAuto)
        {
            result.SetBottomKeyword(array.Current());
        }
        else if (new CssLengthParser().Parser(array.Current(), out length))
        {
            result.SetBottom(array.Current(), length);
        }
        else
        {
            throw new CssParseException(array.Current());
        }

        // Left side, the last of the four tokens read.
        array.MoveNext();
        if (array.Current().GetValueType() == TokenType.KeywordAuto)
        {
            result.SetLeftKeyword(array.Current());
        }
        else if (new CssLengthParser().Parser(array.Current(), out length))
        {
            result.SetLeft(array.Current(), length);
        }
        else
        {
            throw new CssParseException(array.Current());
        }

        return result;
    }

    protected override CssPropertyBase<ClipValue> CreateEmpty()
    {
        return new ClipProperty();
    }

    public static ClipProperty CreateInitial()
    {
        return new ClipProperty(ClipValue.CreateDefault());
    }
}

/// <summary>
/// Value object for clip. For each side, the keyword flag decides whether the stored length or only
/// the term counts.
/// </summary>
internal class ClipValue : CssDeclaration
{
    /// <summary>
    /// Source terms for each side, kept for both keyword and length entries.
    /// </summary>
    private CssTerm topTerm;
    private CssTerm rightTerm;
    private CssTerm bottomTerm;
    private CssTerm leftTerm;
    /// <summary>
    /// Lengths for each side; they count only when the matching keyword flag is false.
    /// </summary>
    private CssLength topLength;
    private CssLength rightLength;
    private CssLength bottomLength;
    private CssLength leftLength;
    /// <summary>
    /// True when the side was last set through a Set...Keyword method.
    /// </summary>
    private bool isTopKeyword;
    private bool isRightKeyword;
    private bool isBottomKeyword;
    private bool isLeftKeyword;

    /// <summary>
    /// Starts with every flag false and no terms or lengths set, so each side needs a setter call
    /// before ToCssString, which reads a length for every side that is not a keyword.
    /// </summary>
    internal ClipValue()
        : base(CssTerm.Instance())
    {
    }

    /// <summary>
    /// Length setters clear the keyword flag. Keyword setters leave any earlier length in place,
    /// but ToCssString then ignores it.
    /// </summary>
    internal void SetTop(CssTerm element, CssLength value)
    {
        topTerm = element;
        topLength = value;
        isTopKeyword = false;
    }

    internal void SetRight(CssTerm element, CssLength value)
    {
        rightTerm = element;
        rightLength = value;
        isRightKeyword = false;
    }

    internal void SetBottom(CssTerm element, CssLength value)
    {
        bottomTerm = element;
        bottomLength = value;
        isBottomKeyword = false;
    }

    internal void SetLeft(CssTerm element, CssLength value)
    {
        leftTerm = element;
        leftLength = value;
        isLeftKeyword = false;
    }

    internal void SetTopKeyword(CssTerm element)
    {
        topTerm = element;
        isTopKeyword = true;
    }

    internal void SetRightKeyword(CssTerm element)
    {
        rightTerm = element;
        isRightKeyword = true;
    }

    internal void SetBottomKeyword(CssTerm element)
    {
        bottomTerm = element;
        isBottomKeyword = true;
    }

    internal void SetLeftKeyword(CssTerm element)
    {
        leftTerm = element;
        isLeftKeyword = true;
    }

    public bool IsTopKeyword()
    {
        return isTopKeyword;
    }

    public bool IsRightKeyword()
    {
        return isRightKeyword;
    }

    public bool IsBottomKeyword()
    {
        return isBottomKeyword;
    }

    public bool IsLeftKeyword()
    {
        return isLeftKeyword;
    }

    public CssLength TopLength()
    {
        return topLength;
    }

    public CssLength RightLength()
    {
        return rightLength;
    }

    public CssLength BottomLength()
    {
        return bottomLength;
    }

    public CssLength LeftLength()
    {
        return leftLength;
    }

    /// <summary>
    /// Appends one formatted entry per side in top, right, bottom, left order. A keyword side
    /// writes fixed text from PdfNamedAction.b, and a length side writes the length's ToString.
    /// </summary>
    protected override string ToCssString()
    {
        // The same key is passed to every PdfNamedAction.b call below.
        const int key = 3;
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat(PdfNamedAction.b("", key), IsTopKeyword() ? PdfNamedAction.b("", key) : TopLength().ToString());
        builder.AppendFormat(PdfNamedAction.b("", key), IsRightKeyword() ? PdfNamedAction.b("", key) : RightLength().ToString());
        builder.AppendFormat(PdfNamedAction.b("", key), IsBottomKeyword() ? PdfNamedAction.b("", key) : BottomLength().ToString());
        builder.AppendFormat(PdfNamedAction.b("", key), IsLeftKeyword() ? PdfNamedAction.b("", key) : LeftLength().ToString());
        return builder.ToString();
    }

    /// <summary>
    /// All four sides are keywords, each given CssTerm.Instance(), so output never needs a length.
    /// </summary>
    public static ClipValue CreateDefault()
    {
        ClipValue value = new ClipValue();
        value.SetTopKeyword(CssTerm.Instance());
        value.SetRightKeyword(CssTerm.Instance());
        value.SetBottomKeyword(CssTerm.Instance());
        value.SetLeftKeyword(CssTerm.Instance());
        return value;
    }
}
