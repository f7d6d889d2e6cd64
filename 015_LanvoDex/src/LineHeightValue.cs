/*
 * Holds a line-height value that is either the normal keyword or a CssLength. The token
 * constructor accepts the normal keyword or a parsed length and rejects negative percentages. The
 * flag constructor and Normal build values with no source token. BuildText renders the keyword
 * text or the length.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineHeightValue : CssValue2
{
    private readonly CssLength m_value;
    private readonly bool m_isNormal;

    internal LineHeightValue(TokenReader token)
        : base(token)
    {
        // For the normal keyword, m_value is left at its default and only the flag is set.
        if (token.Type == TokenType.KeywordNormal)
        {
            m_isNormal = true;
            return;
        }

        // A token that is neither normal nor a parsable length is rejected here.
        if (!new LengthParser(true).TryParseLength(token, out m_value))
            throw new CssParseException(token);

        // Only negative percentages are rejected by this check. Negative values in other units
        // pass it.
        if (m_value.Unit == CssUnitType.Percent && m_value.Value < 0f)
            throw new CssParseException(token);
    }

    /// <summary>
    /// Builds a value without a source token, using TokenReader.Initial. m_value stays at its
    /// default.
    /// </summary>
    internal LineHeightValue(bool isNormal)
        : base(TokenReader.Initial)
    {
        m_isNormal = isNormal;
    }

    public CssLength Value
    {
        get { return m_value; }
    }

    public bool IsNormal
    {
        get { return m_isNormal; }
    }

    protected override string BuildText()
    {
        return ToCssString;
    }

    protected string ToCssString
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            // In the normal case the text comes from PdfNamedAction.b. Otherwise the length's
            // string form is appended.
            if (IsNormal)
                builder.Append(PdfNamedAction.b("", 19));
            else
                builder.Append(Value);

            return builder.ToString();
        }
    }

    /// <summary>
    /// Each access builds a new value with the normal flag set.
    /// </summary>
    public static LineHeightValue Normal
    {
        get { return new LineHeightValue(true); }
    }
}
