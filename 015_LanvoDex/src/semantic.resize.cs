/*
 * Translates the Resize enum for CSS handling, with None, Both, Horizontal and Vertical as the
 * four supported members. ToCssString emits text built by PdfNamedAction.b. ParseKeyword compares
 * a lowercased string against texts built the same way with a different key. ParseToken maps
 * parser keyword tokens without any string work.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.General.Paper.Css;

internal class ResizeConverter:sprᴉ<LanvoDex.General.Paper.Css.Model.Resize>{
/// <summary>
/// Each member returns its own PdfNamedAction.b result with key 17; values outside the four members
/// reach default and throw ArgumentException.
/// </summary>
public override string ToCssString(LanvoDex.General.Paper.Css.Model.Resize value){const int key=17;switch(value){
case LanvoDex.General.Paper.Css.Model.Resize.None:return PdfNamedAction.b("䍙欛檝",key);
case LanvoDex.General.Paper.Css.Model.Resize.Both:return PdfNamedAction.b("䍙欛檝",key);
case LanvoDex.General.Paper.Css.Model.Resize.Horizontal:return PdfNamedAction.b("䍙欛檝",key);
case LanvoDex.General.Paper.Css.Model.Resize.Vertical:return PdfNamedAction.b("䍙欛檝",key);
default:throw new System.ArgumentException(PdfNamedAction.b("䍙欛檝",key));}}
/// <summary>
/// Matching ignores case because the keyword is lowercased first. Checks run None, Both,
/// Horizontal, Vertical and stop at the first hit; a null keyword fails at ToLower, and no hit
/// throws.
/// </summary>
public override bool ParseKeyword(string keyword,out LanvoDex.General.Paper.Css.Model.Resize result){const int key=3;string text=keyword.ToLower();
if(text==PdfNamedAction.b("㕐㙑㝓",key)){result=LanvoDex.General.Paper.Css.Model.Resize.None;return true;}
if(text==PdfNamedAction.b("㕐㙑㝓",key)){result=LanvoDex.General.Paper.Css.Model.Resize.Both;return true;}
if(text==PdfNamedAction.b("㕐㙑㝓",key)){result=LanvoDex.General.Paper.Css.Model.Resize.Horizontal;return true;}
if(text==PdfNamedAction.b("㕐㙑㝓",key)){result=LanvoDex.General.Paper.Css.Model.Resize.Vertical;return true;}
throw new System.ArgumentException(PdfNamedAction.b("㕐㙑㝓",key));}
/// <summary>
/// The token switch accepts four TokenType keyword members and never throws. Any other token sets
/// result to None and returns false, which callers must check because None is also a legitimate
/// parse.
/// </summary>
public override bool ParseToken(TokenReader reader,out LanvoDex.General.Paper.Css.Model.Resize result){switch(reader.ᜅ()){
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:result=LanvoDex.General.Paper.Css.Model.Resize.Both;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:result=LanvoDex.General.Paper.Css.Model.Resize.None;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHorizontal:result=LanvoDex.General.Paper.Css.Model.Resize.Horizontal;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordVertical:result=LanvoDex.General.Paper.Css.Model.Resize.Vertical;return true;
default:result=LanvoDex.General.Paper.Css.Model.Resize.None;return false;}}}
