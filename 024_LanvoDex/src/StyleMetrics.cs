/*
 * Holds one text-emphasis style value, which is either a quoted custom string or a keyword parsed
 * into the TextEmphasisStyle enum. ToString renders the custom text when present, and otherwise
 * the keyword name.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class StyleMetrics : ValueBase
{
    private TextEmphasisStyle style;

    private string text;

    internal StyleMetrics(TokenReader reader)
        : base(reader)
    {
        // Both kinds of quote are trimmed from both ends of a string token; any other token must
        // parse as a style keyword or the constructor throws.
        if (reader.Kind == TokenType.String)
        {
            this.text = reader.Text.Trim('"', '\'');
        }
        else if (!EnumParser.Get<TextEmphasisStyle>().TryParse(reader, out this.style))
        {
            throw new CssParseException(reader);
        }
    }

    internal StyleMetrics(TextEmphasisStyle style)
        : base(TokenReader.Empty())
    {
        this.style = style;
    }

    /// <summary>
    /// A text that is set, even an empty one, takes precedence over the style.
    /// </summary>
    protected override string ToString()
    {
        if (this.HasText())
        {
            return this.text;
        }
        return EnumParser.Get<TextEmphasisStyle>().ToName(this.Style());
    }

    public static StyleMetrics CreateDefault()
    {
        return new StyleMetrics(TextEmphasisStyle.None);
    }

    public string Text()
    {
        return this.text;
    }

    public TextEmphasisStyle Style()
    {
        return this.style;
    }

    /// <summary>
    /// Null text means the value came from a keyword or from the style constructor.
    /// </summary>
    public bool HasText()
    {
        return this.text != null;
    }
}
