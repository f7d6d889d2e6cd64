/*
 * Converts the BorderStyle enum between CSS text, model values and parser tokens. ToCssText and
 * TryReadToken switch directly over the ten members. TryParseText looks the lower-cased text up in
 * a static table that maps each text to a byte code, then switches on that code to pick the
 * member. The table is built on the first TryParseText call and reused by every instance
 * afterwards, and the other two methods never touch it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using General = LanvoDex.General;

internal class BorderStyleConverter : CssEnumConverter<General.Paper.Css.Model.BorderStyle>
{
    /// <summary>
    /// Shared by all instances; it is null until the first TryParseText call, then holds ten
    /// entries whose byte codes 0 to 9 select a member in that method's switch.
    /// </summary>
    private static Dictionary<String, Byte> _DicPropertyValueMapping;

	/// <summary>
	/// A value outside the ten members reaches default and throws ArgumentException instead of
	/// returning text.
	/// </summary>
	public override String ToCssText(General.Paper.Css.Model.BorderStyle value) {
        switch (value) {
            case General.Paper.Css.Model.BorderStyle.None:    
                return PdfNamedAction.DecodeString("", 7);
            case General.Paper.Css.Model.BorderStyle.Hidden:
                return PdfNamedAction.DecodeString("", 7);
            case General.Paper.Css.Model.BorderStyle.Dotted:
                return PdfNamedAction.DecodeString("", 7);
            case General.Paper.Css.Model.BorderStyle.Dashed:
                return PdfNamedAction.DecodeString("", 7);
            case General.Paper.Css.Model.BorderStyle.Solid:
                return PdfNamedAction.DecodeString("", 7);
            case General.Paper.Css.Model.BorderStyle.Double:
                return PdfNamedAction.DecodeString("", 7);
            case General.Paper.Css.Model.BorderStyle.Groove:
                return PdfNamedAction.DecodeString("", 7);
            case General.Paper.Css.Model.BorderStyle.Ridge:
                return PdfNamedAction.DecodeString("", 7); 
            case General.Paper.Css.Model.BorderStyle.Inset:
                return PdfNamedAction.DecodeString("", 7);
            case General.Paper.Css.Model.BorderStyle.Outset:
                return PdfNamedAction.DecodeString("", 7);
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", 7));
        }
    }

    public override bool TryParseText(String cssValue, out General.Paper.Css.Model.BorderStyle value) {
        // Lowering the text before the lookup lets the table hold a single key per keyword; a null
        // cssValue throws NullReferenceException here.
        String valueLower = cssValue.ToLower();
        if (_DicPropertyValueMapping == null) {
            // The table is filled in a local and published only after all ten entries are added,
            // so the field never points at a half-built table. Dictionary.Add throws
            // ArgumentException on a duplicate key, so the ten texts must differ; if one Add
            // throws, the field stays null and the next call tries again.
            Dictionary<String, Byte> temp = new Dictionary<String, Byte>(10);
            // The codes follow the alphabetical order of the member names they select; for
            // example, code 2 is the third entry and maps to Double in the switch below.
            temp.Add(PdfNamedAction.DecodeString("", 14), 0);
            temp.Add(PdfNamedAction.DecodeString("", 14), 1);
            temp.Add(PdfNamedAction.DecodeString("", 14), 2);
            temp.Add(PdfNamedAction.DecodeString("", 14), 3);
            temp.Add(PdfNamedAction.DecodeString("", 14), 4);
            temp.Add(PdfNamedAction.DecodeString("", 14), 5);
            temp.Add(PdfNamedAction.DecodeString("", 14), 6);
            temp.Add(PdfNamedAction.DecodeString("", 14), 7);
            temp.Add(PdfNamedAction.DecodeString("", 14), 8);
            temp.Add(PdfNamedAction.DecodeString("", 14), 9);
            _DicPropertyValueMapping = temp;
        }
        Byte mapping;
        if (_DicPropertyValueMapping.TryGetValue(valueLower, out mapping)) {
            // Only codes 0 to 9 are stored, so each lookup hit lands on a named case; default is
            // reached only if an entry with another code is added without a matching case.
            switch (mapping) { 
                case 0:
                    value = General.Paper.Css.Model.BorderStyle.Dashed; 
                    return true;
                case 1:
                    value = General.Paper.Css.Model.BorderStyle.Dotted;
                    return true;
                case 2:
                    value = General.Paper.Css.Model.BorderStyle.Double;
                    return true;
                case 3:
                    value = General.Paper.Css.Model.BorderStyle.Groove;
                    return true;
                case 4:
                    value = General.Paper.Css.Model.BorderStyle.Hidden;
                    return true;
                case 5:
                    value = General.Paper.Css.Model.BorderStyle.Inset;
                    return true;
                case 6:
                    value = General.Paper.Css.Model.BorderStyle.None;
                    return true;
                case 7:
                    value = General.Paper.Css.Model.BorderStyle.Outset;
                    return true;
                case 8:
                    value = General.Paper.Css.Model.BorderStyle.Ridge;
                    return true;
                case 9:
                    value = General.Paper.Css.Model.BorderStyle.Solid;
                    return true;
                default:
                    throw new ArgumentException(PdfNamedAction.DecodeString("", 14));
            }
        }
        // Text not found in the table throws ArgumentException, so this method never returns
        // false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 14));
    }

    public override bool TryReadToken(CssTokenReader reader, out General.Paper.Css.Model.BorderStyle value) {
        // Token types map straight to members without the table, so this path works whether or not
        // TryParseText has run.
        switch (reader.ReadTokenType()) {
            case General.Paper.Css.Parser.TokenType.KeywordNone:
                value = General.Paper.Css.Model.BorderStyle.None; 
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordHidden:
                value = General.Paper.Css.Model.BorderStyle.Hidden;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordDotted:
                value = General.Paper.Css.Model.BorderStyle.Dotted;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordDashed:
                value = General.Paper.Css.Model.BorderStyle.Dashed;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordSolid:
                value = General.Paper.Css.Model.BorderStyle.Solid;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordDouble:
                value = General.Paper.Css.Model.BorderStyle.Double;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordGroove:
                value = General.Paper.Css.Model.BorderStyle.Groove;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordRidge:
                value = General.Paper.Css.Model.BorderStyle.Ridge;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordInset:
                value = General.Paper.Css.Model.BorderStyle.Inset;
                return true;
            case General.Paper.Css.Parser.TokenType.KeywordOutset:
                value = General.Paper.Css.Model.BorderStyle.Outset;
                return true;
            default:
                // None only fills the required out parameter; callers should rely on the false
                // result, not on this value.
                value = General.Paper.Css.Model.BorderStyle.None; 
                return false;
        }
    }
}
