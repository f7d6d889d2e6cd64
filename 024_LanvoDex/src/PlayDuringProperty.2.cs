/*
 * Parses 'play-during' values. ParseValue reads the first token through ValueReader: the none and
 * auto keywords map straight to their PlayDuringValue forms, and anything else must be a URL. An
 * optional second token may follow the URL; it is either !important, which adds nothing to the
 * value, or a keyword parsed as UrlAttributeType.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Parsing of 'play-during' values.
/// </summary>
internal class PlayDuringProperty : PropertyBase2<PlayDuringValue>
{
    internal PlayDuringProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.PlayDuring, current, values)
    {
    }

    internal PlayDuringProperty(PlayDuringValue value)
      : base(PropertyType.PlayDuring, value)
    {
    }

    private PlayDuringProperty()
    {
    }

    internal override PlayDuringValue ParseValue(IList<CssToken> values)
    {
        string uri = string.Empty;
        CssToken current = this.Current;

        ValueReader sParser = new ValueReader(Current, values);
        TokenType type = sParser.Parsed.Type;

        switch (type)
        {
            case TokenType.KeywordNone:
                return PlayDuringValue.None(sParser.Parsed);
            case TokenType.KeywordAuto:
                return PlayDuringValue.Auto(sParser.Parsed);
            default:
                // Anything other than none or auto must parse as a URL; otherwise the first parsed
                // token is reported.
                if (!new UrlParser().TryParse(sParser.Parsed, out uri))
                    throw new CssParseException(sParser.Parsed);

                // A lone URL token yields a value with no attribute.
                if (values.Count <= 1)
                    return new PlayDuringValue(sParser.Parsed, uri);

                // Only the second token is examined; tokens after index 1 are not read here.
                current = values[1];
                if (current.Type == TokenType.Important)
                    return new PlayDuringValue(sParser.Parsed, uri);

                PlayDuringValue.UrlAttributeType type1;

                // A second token that is neither !important nor a UrlAttributeType name throws,
                // reporting that token.
                if (new EnumParser<PlayDuringValue.UrlAttributeType>().TryParse(current, out type1))
                    return new PlayDuringValue(sParser.Parsed, uri, new PlayDuringValue.UrlAttributeType?(type1));

                throw new CssParseException(current);
        }
    }

    protected override PropertyBase2<PlayDuringValue> CreateEmpty()
    {
        return (PropertyBase2<PlayDuringValue>)new PlayDuringProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns>
    /// 'play-during' will be 'Auto' by default.
    /// </returns>
    public static PlayDuringProperty Initial
    {
        get
        {
            return new PlayDuringProperty(PlayDuringValue.AutoValue);
        }
    }
}
