/*
 * Converts PositionType values between the enum's four members and text. Format writes a member's
 * text, the string TryParse reads lowercased text back, and the token TryParse maps keyword tokens
 * from a TokenReader.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PositionTypeConverter : CssEnumConverter<PositionType>
{
    /// <summary>
    /// Each of the four members maps to a string from PdfNamedAction.GetString, and any other value
    /// throws ArgumentException.
    /// </summary>
    public override string Format(PositionType value)
    {
        switch (value)
        {
            case PositionType.Static: return PdfNamedAction.GetString("", 11);
            case PositionType.Relative: return PdfNamedAction.GetString("", 11);
            case PositionType.Absolute: return PdfNamedAction.GetString("", 11);
            case PositionType.Fixed: return PdfNamedAction.GetString("", 11);
            default: throw new ArgumentException(PdfNamedAction.GetString("", 11));
        }
    }
    
    public override bool TryParse(string value, out PositionType result)
    {
        string text = value.ToLower();
        if (text == PdfNamedAction.GetString("", 9)) { result = PositionType.Absolute; return true; }
        if (text == PdfNamedAction.GetString("", 9)) { result = PositionType.Fixed; return true; }
        if (text == PdfNamedAction.GetString("", 9)) { result = PositionType.Relative; return true; }
        if (text == PdfNamedAction.GetString("", 9)) { result = PositionType.Static; return true; }
        // Text matching none of the four checks throws instead of returning false, so callers must
        // catch ArgumentException to handle unknown input.
        throw new ArgumentException(PdfNamedAction.GetString("", 9));
    }

    public override bool TryParse(TokenReader reader, out PositionType result)
    {
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordStatic: result = PositionType.Static; return true;
            case TokenType.KeywordRelative: result = PositionType.Relative; return true;
            case TokenType.KeywordAbsolute: result = PositionType.Absolute; return true;
            case TokenType.KeywordFixed: result = PositionType.Fixed; return true;
            // A token that is not one of the four position keywords leaves Static in result and
            // returns false.
            default: result = PositionType.Static; return false;
        }
    }
}
