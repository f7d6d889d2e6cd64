/*
 * Parses play-during into a CssUrlValue. The keyword none maps to CssUrlValue.CreateMix and auto
 * maps to CreateRepeat. Otherwise the first value must be a URL, optionally followed by one
 * attribute keyword.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PlayDuringProperty : CssPropertyValue<CssUrlValue>
{
    internal PlayDuringProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.PlayDuring, reader, tokens)
    {
    }

    internal PlayDuringProperty(CssUrlValue duringValue)
        : base (PropertyType.PlayDuring, duringValue)
    {
    }

    PlayDuringProperty()
    {
    }

    internal override CssUrlValue ParseValue(IList<Token> tokens)
    {
        string opts = null;
        var tokenReader = new DeclarationValues(Reader(), tokens);
        var firstTokenType = tokenReader.FirstValue.Kind;

        if (firstTokenType == TokenType.KeywordNone)
        {
            return CssUrlValue.CreateMix(tokenReader.FirstValue);
        }

        if (firstTokenType == TokenType.KeywordAuto)
        {
            return CssUrlValue.CreateRepeat(tokenReader.FirstValue);
        }

        // The URL parser fills opts from the first value, and a failure throws at that token.
        if (!new UrlValueParser().TryParse(tokenReader.FirstValue, out opts))
        {
            throw new UnexpectedTokenException(tokenReader.FirstValue);
        }

        // Only the second raw token is examined, and tokens after it are never read. An Important
        // token in that place is passed over, so the plain URL form is returned.
        if (tokens.Count > 1)
        {
            var str = tokens[1];
            if (str.Kind != TokenType.Important)
            {
                CssUrlValue.UrlAttributeType attr;
                // A second token that is not Important must parse as a UrlAttributeType, and
                // otherwise the declaration is rejected at that token.
                if (!new ValueReader<CssUrlValue.UrlAttributeType>().TryParse(str, out attr))
                {
                    throw new UnexpectedTokenException(str);
                }

                return new CssUrlValue(tokenReader.FirstValue, opts, attr);
            }
        }

        return new CssUrlValue(tokenReader.FirstValue, opts);
    }

    protected override CssPropertyValue<CssUrlValue> CreateInstance()
    {
        return new PlayDuringProperty();
    }

    public static PlayDuringProperty DefaultPlayDuring { get { return new PlayDuringProperty(CssUrlValue.Default); } }
}
