/*
 * Two converters turn keyword text or parser tokens into enum values and back, one for a
 * text-height setting and one for a box reference. Each has three entry points: Parse matches a
 * raw string without regard to case, ParseToken switches on the type the tokenizer already gave
 * the token, and Format writes the keyword spelling. Parse and Format throw ArgumentException on
 * anything they don't know. ParseToken instead returns false, so a caller reading tokens can go on
 * to try other alternatives.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextHeightConverter : PropertyValueConverterBase<TextHeight>
{
    public override bool Parse(string str, out TextHeight convertedValue)
    {
        // Lowering the input lets the camelCase keywords that Format writes match these lowercase
        // cases, e.g. "fontSize" becomes "fontsize" and parses back to FontSize. Unknown text
        // throws rather than returning false, and a null string fails on the ToLower call.
        switch (str.ToLower())
        {
            case "auto": convertedValue = TextHeight.Auto; return true;
            case "fontsize": convertedValue = TextHeight.FontSize; return true;
            case "textsize": convertedValue = TextHeight.TextSize; return true;
            case "maxsize": convertedValue = TextHeight.MaxSize; return true;
            default: throw new ArgumentException();
        }
    }

    public override bool ParseToken(TokenReader token, out TextHeight convertedValue)
    {
        switch (token.Type)
        {
            case TokenType.KeywordAuto: convertedValue = TextHeight.Auto; return true;
            case TokenType.KeywordFontSize: convertedValue = TextHeight.FontSize; return true;
            case TokenType.KeywordTextSize: convertedValue = TextHeight.TextSize; return true;
            case TokenType.KeywordMaxSize: convertedValue = TextHeight.MaxSize; return true;
            // An unknown token reports false; Auto is assigned only because the out parameter must
            // be set, so callers must check the result.
            default: convertedValue = TextHeight.Auto; return false;
        }
    }

    public override string Format(TextHeight value)
    {
        switch (value)
        {
            case TextHeight.Auto: return "auto";
            // These camelCase spellings differ from the lowercase cases in Parse but still
            // round-trip, because Parse lowers its input first.
            case TextHeight.FontSize: return "fontSize";
            case TextHeight.TextSize: return "textSize";
            case TextHeight.MaxSize: return "maxSize";
            default: throw new ArgumentException();
        }
    }
}

/// <summary>
/// Follows the same pattern for box references; the hyphenated keywords are spelled the same in
/// Parse and Format.
/// </summary>
internal class BoxConverter : PropertyValueConverterBase<LanvoDex.General.Paper.Css.Model.Box>
{
    public override bool Parse(string str, out LanvoDex.General.Paper.Css.Model.Box convertedValue)
    {
        switch (str.ToLower())
        {
            case "border-box": convertedValue = LanvoDex.General.Paper.Css.Model.Box.BorderBox; return true;
            case "padding-box": convertedValue = LanvoDex.General.Paper.Css.Model.Box.PaddingBox; return true;
            case "content-box": convertedValue = LanvoDex.General.Paper.Css.Model.Box.ContentBox; return true;
            default: throw new ArgumentException();
        }
    }

    public override bool ParseToken(TokenReader token, out LanvoDex.General.Paper.Css.Model.Box convertedValue)
    {
        switch (token.Type)
        {
            case TokenType.KeywordBorderBox: convertedValue = LanvoDex.General.Paper.Css.Model.Box.BorderBox; return true;
            case TokenType.KeywordPaddingBox: convertedValue = LanvoDex.General.Paper.Css.Model.Box.PaddingBox; return true;
            case TokenType.KeywordContentBox: convertedValue = LanvoDex.General.Paper.Css.Model.Box.ContentBox; return true;
            // As in the text-height converter, BorderBox only fills the out parameter when the
            // result is false.
            default: convertedValue = LanvoDex.General.Paper.Css.Model.Box.BorderBox; return false;
        }
    }

    public override string Format(LanvoDex.General.Paper.Css.Model.Box value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.Box.BorderBox: return "border-box";
            case LanvoDex.General.Paper.Css.Model.Box.PaddingBox: return "padding-box";
            case LanvoDex.General.Paper.Css.Model.Box.ContentBox: return "content-box";
            default: throw new ArgumentException();
        }
    }
}
