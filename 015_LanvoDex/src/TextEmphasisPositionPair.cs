/*
 * Holds the two keywords of text-emphasis-position as enum values. The token constructor parses
 * both tokens with the converter from CssEnumRegistry and throws at whichever token fails. The
 * enum constructor and Default build values with no source token. BuildText formats both enums
 * back to text through the same converter.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisPositionPair : CssValue2
{
    private TextEmphasisPosition m_first;
    private TextEmphasisPosition m_second;

    #region Constructor
    internal TextEmphasisPositionPair(TokenReader first, TokenReader second)
        : base(first)
    {
        // The first token is parsed before the second, so if both are invalid the exception names
        // the first.
        IEnumConverter<TextEmphasisPosition> mapper = CssEnumRegistry.GetConverter<TextEmphasisPosition>();
        if (!mapper.TryParse(first, out m_first))
            throw new CssParseException(first);

        if (!mapper.TryParse(second, out m_second))
            throw new CssParseException(second);
    }

    /// <summary>
    /// Builds a value directly from enums, with TokenReader.Initial as its token.
    /// </summary>
    internal TextEmphasisPositionPair(TextEmphasisPosition first, TextEmphasisPosition second)
        : base(TokenReader.Initial)
    {
        m_first = first;
        m_second = second;
    }
    #endregion

    #region Overrides
    protected override string BuildText()
    {
        IEnumConverter<TextEmphasisPosition> mapper = CssEnumRegistry.GetConverter<TextEmphasisPosition>();
        // Both enums are converted back to text with the same converter used for parsing, then
        // placed into a format string from PdfNamedAction.b.
        return string.Format(PdfNamedAction.b("", 17), mapper.Format(m_first), mapper.Format(m_second));
    }
    #endregion

    public static TextEmphasisPositionPair Default
    {
        // Each access builds a new pair of Above and Right.
        get { return new TextEmphasisPositionPair(TextEmphasisPosition.Above, TextEmphasisPosition.Right); }
    }

    public TextEmphasisPosition First
    {
        get { return m_first; }
    }

    public TextEmphasisPosition Second
    {
        get { return m_second; }
    }
}
