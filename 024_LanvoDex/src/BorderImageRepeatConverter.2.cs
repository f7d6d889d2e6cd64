/*
 * Converts the BorderImageRepeat enum between CSS text, model values and parser tokens in three
 * ways. ToCssText maps each of the four members to a string from PdfNamedAction.DecodeString.
 * TryParseText compares lower-cased text against such strings. TryReadToken maps one keyword token
 * type from a CssTokenReader. The three methods share no state, so they can be called in any
 * order.
 */
using System;
using LanvoDex.Actions;
using General = LanvoDex.General;

internal class BorderImageRepeatConverter : CssEnumConverter<General.Paper.Css.Model.BorderImageRepeat>
{
	/// <summary>
	/// Each known member returns its own text, while a value outside the four members, such as a
	/// cast integer, reaches default and throws ArgumentException.
	/// </summary>
	public override String ToCssText(General.Paper.Css.Model.BorderImageRepeat value) {
        switch (value) {
            case General.Paper.Css.Model.BorderImageRepeat.Stretch:
                return PdfNamedAction.DecodeString("", 15);
            case General.Paper.Css.Model.BorderImageRepeat.Repeat:
                return PdfNamedAction.DecodeString("", 15);
            case General.Paper.Css.Model.BorderImageRepeat.Round:
                return PdfNamedAction.DecodeString("", 15);
            case General.Paper.Css.Model.BorderImageRepeat.Space:
                return PdfNamedAction.DecodeString("", 15);
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", 15));
        }
    }
	
    public override bool TryParseText(String cssValue, out General.Paper.Css.Model.BorderImageRepeat value) {
        // Lower-casing makes the match case-insensitive, and String.ToLower follows the current
        // culture; a null cssValue throws NullReferenceException here.
        String valueLower = cssValue.ToLower();
        if (valueLower == PdfNamedAction.DecodeString("", 13)) {
            value = General.Paper.Css.Model.BorderImageRepeat.Stretch;
            return true;
        }
        // Checks run in order and the first match returns, so text equal to more than one of these
        // strings yields the earliest member.
        if (valueLower == PdfNamedAction.DecodeString("", 13)) {
            value = General.Paper.Css.Model.BorderImageRepeat.Repeat;
            return true;    
        }
        if (valueLower == PdfNamedAction.DecodeString("", 13)) {
            value = General.Paper.Css.Model.BorderImageRepeat.Round;
            return true;    
        }
        if (valueLower == PdfNamedAction.DecodeString("", 13)) {
            value = General.Paper.Css.Model.BorderImageRepeat.Space;
            return true;    
        }
        // Unmatched text throws ArgumentException, so this method either returns true or throws
        // and never returns false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 13));
    }

    public override bool TryReadToken(CssTokenReader reader, out General.Paper.Css.Model.BorderImageRepeat value) {
        switch (reader.ReadTokenType()) {
            case General.Paper.Css.Parser.TokenType.KeywordStretch:
                value = General.Paper.Css.Model.BorderImageRepeat.Stretch;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordRepeat:
                value = General.Paper.Css.Model.BorderImageRepeat.Repeat;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordRound:
                value = General.Paper.Css.Model.BorderImageRepeat.Round;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordSpace:
                value = General.Paper.Css.Model.BorderImageRepeat.Space;
                return true;
            default:
                // The out parameter must be assigned on every path; Stretch is only a filler here,
                // and callers should go by the false result instead.
                value = General.Paper.Css.Model.BorderImageRepeat.Stretch; 
                return false;
        }
    }
}
