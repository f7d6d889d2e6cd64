/*
 * Maps GridAlign values to and from CSS in three ways: enum to text with ToCssString, a string
 * keyword to enum with ParseKeyword, and a parser token to enum with ParseToken. Texts come from
 * PdfNamedAction.b, called with a literal and a key constant. Each method declares its own key,
 * and ToCssString and ParseKeyword use different keys.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.General.Paper.Css;

internal class GridAlignConverter:sprᴉ<LanvoDex.General.Paper.Css.Model.GridAlign>{
/// <summary>
/// Start, End, Center and Stretch each return their own PdfNamedAction.b result; a value outside
/// these four throws ArgumentException.
/// </summary>
public override string ToCssString(LanvoDex.General.Paper.Css.Model.GridAlign value){const int key=7;switch(value){
case LanvoDex.General.Paper.Css.Model.GridAlign.Start:return PdfNamedAction.b("ᙫ᙭ᙯ",key);
case LanvoDex.General.Paper.Css.Model.GridAlign.End:return PdfNamedAction.b("ᙫ᙭ᙯ",key);
case LanvoDex.General.Paper.Css.Model.GridAlign.Center:return PdfNamedAction.b("ᙫ᙭ᙯ",key);
case LanvoDex.General.Paper.Css.Model.GridAlign.Stretch:return PdfNamedAction.b("ᙫ᙭ᙯ",key);
default:throw new System.ArgumentException(PdfNamedAction.b("ᙫ᙭ᙯ",key));}}
/// <summary>
/// The value from reader.ᜅ() is matched against four TokenType keyword members; any other token
/// sets result to Start and returns false, so a false return must not be read as Start.
/// </summary>
public override bool ParseToken(TokenReader reader,out LanvoDex.General.Paper.Css.Model.GridAlign result){switch(reader.ᜅ()){
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEnd:result=LanvoDex.General.Paper.Css.Model.GridAlign.End;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:result=LanvoDex.General.Paper.Css.Model.GridAlign.Center;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStart:result=LanvoDex.General.Paper.Css.Model.GridAlign.Start;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:result=LanvoDex.General.Paper.Css.Model.GridAlign.Stretch;return true;
default:result=LanvoDex.General.Paper.Css.Model.GridAlign.Start;return false;}}
/// <summary>
/// Comparisons run in order on the lowercased keyword and the first equal text wins, so if two
/// built texts were equal the earlier member would always be chosen.
/// </summary>
public override bool ParseKeyword(string keyword,out LanvoDex.General.Paper.Css.Model.GridAlign result){const int key=13;string text=keyword.ToLower();
if(text==PdfNamedAction.b("᜕᜗᜙",key)){result=LanvoDex.General.Paper.Css.Model.GridAlign.Start;return true;}
if(text==PdfNamedAction.b("᜕᜗᜙",key)){result=LanvoDex.General.Paper.Css.Model.GridAlign.End;return true;}
if(text==PdfNamedAction.b("᜕᜗᜙",key)){result=LanvoDex.General.Paper.Css.Model.GridAlign.Center;return true;}
if(text==PdfNamedAction.b("᜕᜗᜙",key)){result=LanvoDex.General.Paper.Css.Model.GridAlign.Stretch;return true;}
// Reaching here means no text matched; the method throws rather than returning false, so callers
// that need a soft failure must catch ArgumentException.
throw new System.ArgumentException(PdfNamedAction.b("᜕᜗᜙",key));}}
