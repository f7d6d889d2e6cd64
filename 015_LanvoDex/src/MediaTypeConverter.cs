/*
 * Converts media types between the MediaType enum and their keywords. Format maps each of the ten
 * members to its Keywords constant, the string TryParse matches lowered text against the same
 * constants, and the Token TryParse maps each keyword token kind to a member. The two parse
 * overloads differ on failure: the string form throws, while the token form returns false. A
 * maintainer adding a media type has to extend all three switches or chains together, or the new
 * member will format but not parse, or parse from one source only.
 */
using Spire;
using System;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MediaTypeConverter : ValueParser2<MediaType>
{
    public override string Format(MediaType value)
    {
        switch (value)
        {
            case MediaType.All:
                return Keywords.All;
            case MediaType.Braille:
                return Keywords.Braille;
            case MediaType.Embossed:
                return Keywords.Embossed;
            case MediaType.Handheld:
                return Keywords.Handheld;
            case MediaType.Print:
                return Keywords.Print;
            case MediaType.Projection:
                return Keywords.Projection;
            case MediaType.Screen:
                return Keywords.Screen;
            case MediaType.Speech:
                return Keywords.Speech;
            case MediaType.Tty:
                return Keywords.Tty;
            case MediaType.Tv:
                return Keywords.Tv;
            default:
                // Only a value outside the ten named members lands here; the message is the All
                // keyword regardless of the input.
                throw new ArgumentException(Keywords.All);
        }
    }

    public override bool TryParse(Token token, out MediaType result)
    {
        // The match is on the token's kind alone, never its text, so the tokenizer must already
        // have classified the keyword; an identifier token of any other kind falls to the default.
        TokenType type = token.Kind;
        switch (type)
        {
            case TokenType.KeywordScreen:
                result = MediaType.Screen;
                return true;
            case TokenType.KeywordPrint:
                result = MediaType.Print;
                return true;
            case TokenType.KeywordAll:
                result = MediaType.All;
                return true;
            case TokenType.KeywordTty:
                result = MediaType.Tty;
                return true;
            case TokenType.KeywordSpeech:
                result = MediaType.Speech;
                return true;
            case TokenType.KeywordTv:
                result = MediaType.Tv;
                return true;
            case TokenType.KeywordHandheld:
                result = MediaType.Handheld;
                return true;
            case TokenType.KeywordBraille:
                result = MediaType.Braille;
                return true;
            case TokenType.KeywordProjection:
                result = MediaType.Projection;
                return true;
            case TokenType.KeywordEmbossed:
                result = MediaType.Embossed;
                return true;
            default:
                // All fills the out parameter only; a caller that ignores the false return would
                // treat an unknown token as all media.
                result = MediaType.All;
                return false;
        }
    }

    public override bool TryParse(string value, out MediaType result)
    {
        // Lowering makes the match case-insensitive against lowercase constants, and a null value
        // throws here. Each branch compares against a different constant, so one input matches at
        // most one branch.
        string keyword = value.ToLower();
        if (keyword == Keywords.All)
        {
            result = MediaType.All;
            return true;
        }
        else if (keyword == Keywords.Braille)
        {
            result = MediaType.Braille;
            return true;
        }
        else if (keyword == Keywords.Embossed)
        {
            result = MediaType.Embossed;
            return true;
        }
        else if (keyword == Keywords.Handheld)
        {
            result = MediaType.Handheld;
            return true;
        }
        else if (keyword == Keywords.Print)
        {
            result = MediaType.Print;
            return true;
        }
        else if (keyword == Keywords.Projection)
        {
            result = MediaType.Projection;
            return true;
        }
        else if (keyword == Keywords.Screen)
        {
            result = MediaType.Screen;
            return true;
        }
        else if (keyword == Keywords.Speech)
        {
            result = MediaType.Speech;
            return true;
        }
        else if (keyword == Keywords.Tty)
        {
            result = MediaType.Tty;
            return true;
        }
        else if (keyword == Keywords.Tv)
        {
            result = MediaType.Tv;
            return true;
        }
        // Unlike the Token overload, an unmatched string throws ArgumentException rather than
        // returning false, so callers need a try block, not a check of the return value.
        throw new ArgumentException(Keywords.All);
    }
}
