/*
 * Converts between TextDecorationSkip values and their CSS keywords: it formats a value as
 * lowercase text, parses a string without regard to case, and maps a keyword token already
 * classified by a TokenReader. The same five keywords appear in each method, so adding a value
 * means updating all three switches.
 */
using LanvoDex.General;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Drawing;
using System;

internal class TextDecorationSkipConverter : ValueConverter<TextDecorationSkip>
{
    /// <summary>
    /// Any value outside the five named members, such as an integer cast to the enum, throws
    /// ArgumentException.
    /// </summary>
    public override string Format(TextDecorationSkip value) => 
        value switch
        {
            TextDecorationSkip.Edges => "edges",
            TextDecorationSkip.None => "none",
            TextDecorationSkip.Objects => "objects",
            TextDecorationSkip.Spaces => "spaces",
            TextDecorationSkip.Ink => "ink",
            _ => throw new ArgumentException(),
        };
    public override bool TryParse(string value, out TextDecorationSkip result)
    {
        // The input is lowercased first, so "INK" and "Ink" both match; a null string throws
        // before any case is tested.
        switch (value.ToLower())
        {
            case "edges":
                result = TextDecorationSkip.Edges;
                return true;

            case "none":
                result = TextDecorationSkip.None;
                return true;

            case "objects":
                result = TextDecorationSkip.Objects;
                return true;

            case "spaces":
                result = TextDecorationSkip.Spaces;
                return true;

            case "ink":
                result = TextDecorationSkip.Ink;
                return true;
        }
        // Unrecognized text reaches this point and throws, so this method either returns true or
        // throws.
        throw new ArgumentException();
    }

    public override bool TryParseToken(TokenReader reader, out TextDecorationSkip result)
    {
        // Only the token's type is inspected, so matching depends on how the reader classified the
        // keyword.
        TokenType type = reader.GetTokenType();
        switch (type)
        {
            case TokenType.KeywordEdges:
                result = TextDecorationSkip.Edges;
                return true;

            case TokenType.KeywordNone:
                result = TextDecorationSkip.None;
                return true;

            case TokenType.KeywordObjects:
                result = TextDecorationSkip.Objects;
                return true;

            case TokenType.KeywordSpaces:
                result = TextDecorationSkip.Spaces;
                return true;

            case TokenType.KeywordInk:
                result = TextDecorationSkip.Ink;
                return true;
        }
        // The out parameter must be assigned, so None here carries no meaning; callers must check
        // the false return.
        result = TextDecorationSkip.None;
        return false;
    }
}
