using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// Represents a property with the clip value.
/// <para>Values: <c>&lt;shape> | auto</c></para>
/// See http://www.w3.org/TR/CSS21/visufx.html#clip
/// </summary>
internal class ClipProperty : PropertyBase<ClipValue>
{
    #region constructors

    /// <summary>
    /// Initializes a new instance of the ClipProperty class from the CSS syntax.
    /// </summary>
    /// <param name="term">The instance of <see cref="CssToken"/> that contains the attributes and values of the property.</param>
    /// <param name="styleSheetComponents">The child components of the including style sheet.</param>
    internal ClipProperty(CssToken term, IList<CssToken> styleSheetComponents)
        : base(PropertyType.Clip, term, styleSheetComponents)
    {

    }

    /// <summary>
    /// Initializes a new instance of the ClipProperty class with the computed ClipValue value.
    /// </summary>
    /// <param name="value">The instance of <see cref="ClipValue"/> that represents the computed value.</param>
    internal ClipProperty(ClipValue value)
        : base(PropertyType.Clip, value)
    {

    }

    private ClipProperty()
    {
    }

    #endregion

    internal override ClipValue ParseTokens(IList<CssToken> styleSheetComponents)
    {
        if (styleSheetComponents.Count == 0)
        {
            throw new CssParseException(this.GetValueToken());
        }

        CssToken term = styleSheetComponents[0];
        if (term.GetTokenType() == TokenType.KeywordAuto)
        {
            ClipValue autoValue = new ClipValue();
            autoValue.SetTop(term);
            autoValue.SetLeft(term);
            autoValue.SetBottom(term);
            autoValue.SetRight(term);
            return autoValue;
        }

        if (term.GetTokenType() != TokenType.KeywordShape)
        {
            throw new CssParseException(this.GetValueToken());
        }

        ClipValue value = new ClipValue();
        TokenEnumerator lengths = TokenSource.Tokenize(term.GetChildren(), TokenSource.NumberType.Length);
        CssLength length;

        lengths.MoveNext();
        if (lengths.GetCurrent().GetTokenType() == TokenType.KeywordAuto)
        {
            value.SetTop(lengths.GetCurrent());
        }
        else if (new CssLengthMatcher().Match(lengths.GetCurrent(), out length))
        {
            value.SetTop(lengths.GetCurrent(), length);
        }
        else
        {
            throw new CssParseException(lengths.GetCurrent());
        }

        lengths.MoveNext();
        if (lengths.GetCurrent().GetTokenType() == TokenType.KeywordAuto)
        {
            value.SetLeft(lengths.GetCurrent());
        }
        else if (new CssLengthMatcher().Match(lengths.GetCurrent(), out length))
        {
            value.SetRight(lengths.GetCurrent(), length);
        }
        else
        {
            throw new CssParseException(lengths.GetCurrent());
        }

        lengths.MoveNext();
        if (lengths.GetCurrent().GetTokenType() == TokenType.KeywordAuto)
        {
            value.SetBottom(lengths.GetCurrent());
        }
        else if (new CssLengthMatcher().Match(lengths.GetCurrent(), out length))
        {
            value.SetBottom(lengths.GetCurrent(), length);
        }
        else
        {
            throw new CssParseException(lengths.GetCurrent());
        }

        lengths.MoveNext();
        if (lengths.GetCurrent().GetTokenType() == TokenType.KeywordAuto)
        {
            value.SetRight(lengths.GetCurrent());
        }
        else if (new CssLengthMatcher().Match(lengths.GetCurrent(), out length))
        {
            value.SetLeft(lengths.GetCurrent(), length);
        }
        else
        {
            throw new CssParseException(lengths.GetCurrent());
        }

        return value;
    }

    protected override PropertyBase<ClipValue> NewInstance()
    {
        return new ClipProperty();
    }

    /// <summary>
    /// Gets a new instance of the <see cref="ClipProperty"/> class
    /// with all offsets set to auto.
    /// </summary>
    public static ClipProperty Create()
    {
        return new ClipProperty(ClipValue.CreateDefault());
    }
}
