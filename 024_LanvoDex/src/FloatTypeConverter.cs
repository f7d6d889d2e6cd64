/*
 * Converts the FloatType enum (Left, Right, None) between CSS text, model values and keyword
 * tokens, using the same three-method pattern as the other enum converters: a switch for output
 * text, ordered string comparisons for parsing, and a token-type switch for the reader.
 */
using System;
using LanvoDex.Actions;
using General = LanvoDex.General;

internal class FloatTypeConverter : CssEnumConverter<General.Paper.Css.Model.FloatType>
{
	/// <summary>
	/// Each of the three members returns its own text, and any other value throws
	/// ArgumentException.
	/// </summary>
	public override string ToCssText(General.Paper.Css.Model.FloatType value) {
        switch (value) {
            case General.Paper.Css.Model.FloatType.Left:
                return PdfNamedAction.DecodeString("", 1);
            case General.Paper.Css.Model.FloatType.Right:
                return PdfNamedAction.DecodeString("", 1);
            case General.Paper.Css.Model.FloatType.None:
                return PdfNamedAction.DecodeString("", 1);
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", 1));
        }
    }

    public override bool TryParseText(String cssValue, out General.Paper.Css.Model.FloatType value) {
        String valueLower = cssValue.ToLower();
        // Comparisons run in the order Left, None, Right, unlike the case order in ToCssText, and
        // the first equal text wins.
        if (valueLower == PdfNamedAction.DecodeString("", 19)) {
            value = General.Paper.Css.Model.FloatType.Left; 
            return true; 
        } 
        if (valueLower == PdfNamedAction.DecodeString("", 19)) { 
            value = General.Paper.Css.Model.FloatType.None;
            return true;
        }
        if (valueLower == PdfNamedAction.DecodeString("", 19)) { 
            value = General.Paper.Css.Model.FloatType.Right; 
            return true; 
        } 
        // No match throws ArgumentException, so this method never returns false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 19));
    }

    public override bool TryReadToken(CssTokenReader reader, out General.Paper.Css.Model.FloatType value) {
        switch (reader.ReadTokenType()) {
            case General.Paper.Css.Parser.TokenType.KeywordNone:
                value = General.Paper.Css.Model.FloatType.None;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordLeft:
                value = General.Paper.Css.Model.FloatType.Left;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordRight:
                value = General.Paper.Css.Model.FloatType.Right;
                return true;
            default:
                // Left only satisfies the out parameter; a false result means the token was none
                // of the three keywords.
                value = General.Paper.Css.Model.FloatType.Left;
                return false;
        }
    }
}
