/*
 * Converts BorderWidth between the model enum and CSS text. ToCssString builds the text for each
 * of the three members with PdfNamedAction.b. ParseKeyword lowercases a string and compares it
 * with texts built the same way, and ParseToken maps keyword tokens read from a TokenReader.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.General.Paper.Css;

internal class BorderWidthConverter:sprᴉ<LanvoDex.General.Paper.Css.Model.BorderWidth>{
/// <summary>
/// Each known member returns the PdfNamedAction.b result for the literal and the local key; any
/// other value, such as an integer cast to BorderWidth, throws ArgumentException.
/// </summary>
public override string ToCssString(LanvoDex.General.Paper.Css.Model.BorderWidth value){const int key=18;switch(value){
case LanvoDex.General.Paper.Css.Model.BorderWidth.Thin:return PdfNamedAction.b("㤇㤉㤋",key);
case LanvoDex.General.Paper.Css.Model.BorderWidth.Medium:return PdfNamedAction.b("㤇㤉㤋",key);
case LanvoDex.General.Paper.Css.Model.BorderWidth.Thick:return PdfNamedAction.b("㤇㤉㤋",key);
default:throw new System.ArgumentException(PdfNamedAction.b("㤇㤉㤋",key));}}
/// <summary>
/// The input is lowercased before comparison, so matching ignores case; a null keyword fails at
/// ToLower, and an unmatched keyword throws instead of returning false, so a normal return is
/// always true.
/// </summary>
public override bool ParseKeyword(string keyword,out LanvoDex.General.Paper.Css.Model.BorderWidth result){const int key=18;string text=keyword.ToLower();
if(text==PdfNamedAction.b("㤇㤉㤋",key)){result=LanvoDex.General.Paper.Css.Model.BorderWidth.Medium;return true;}
if(text==PdfNamedAction.b("㤇㤉㤋",key)){result=LanvoDex.General.Paper.Css.Model.BorderWidth.Thick;return true;}
if(text==PdfNamedAction.b("㤇㤉㤋",key)){result=LanvoDex.General.Paper.Css.Model.BorderWidth.Thin;return true;}
throw new System.ArgumentException(PdfNamedAction.b("㤇㤉㤋",key));}
/// <summary>
/// Unlike ParseKeyword, an unrecognised token does not throw: result falls back to Thin and false
/// is returned, so callers must check the return value before trusting result.
/// </summary>
public override bool ParseToken(TokenReader reader,out LanvoDex.General.Paper.Css.Model.BorderWidth result){switch(reader.ᜅ()){
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:result=LanvoDex.General.Paper.Css.Model.BorderWidth.Medium;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThin:result=LanvoDex.General.Paper.Css.Model.BorderWidth.Thin;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThick:result=LanvoDex.General.Paper.Css.Model.BorderWidth.Thick;return true;
default:result=LanvoDex.General.Paper.Css.Model.BorderWidth.Thin;return false;}}}
