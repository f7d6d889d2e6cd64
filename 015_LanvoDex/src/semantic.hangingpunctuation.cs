/*
 * Converts HangingPunctuation between the enum and its CSS form for five members: None, First,
 * Last, ForceEnd and AllowEnd. Output text and the strings that keywords are compared against are
 * both produced by PdfNamedAction.b. The two methods pass their own key values. ParseToken reads
 * the parser's token type instead of a string, so it works without those texts.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.General.Paper.Css;

internal class HangingPunctuationConverter:sprᴉ<LanvoDex.General.Paper.Css.Model.HangingPunctuation>{
/// <summary>
/// The switch handles each enum member separately; an undefined numeric value reaches default and
/// throws ArgumentException.
/// </summary>
public override string ToCssString(LanvoDex.General.Paper.Css.Model.HangingPunctuation value){const int key=7;switch(value){
case LanvoDex.General.Paper.Css.Model.HangingPunctuation.None:return PdfNamedAction.b("⳺⳼⳾",key);
case LanvoDex.General.Paper.Css.Model.HangingPunctuation.First:return PdfNamedAction.b("⳺⳼⳾",key);
case LanvoDex.General.Paper.Css.Model.HangingPunctuation.Last:return PdfNamedAction.b("⳺⳼⳾",key);
case LanvoDex.General.Paper.Css.Model.HangingPunctuation.ForceEnd:return PdfNamedAction.b("⳺⳼⳾",key);
case LanvoDex.General.Paper.Css.Model.HangingPunctuation.AllowEnd:return PdfNamedAction.b("⳺⳼⳾",key);
default:throw new System.ArgumentException(PdfNamedAction.b("⳺⳼⳾",key));}}
/// <summary>
/// The keyword is lowercased once and checked against five built texts in the order None, First,
/// Last, ForceEnd, AllowEnd. A null keyword throws at ToLower.
/// </summary>
public override bool ParseKeyword(string keyword,out LanvoDex.General.Paper.Css.Model.HangingPunctuation result){const int key=2;string text=keyword.ToLower();
if(text==PdfNamedAction.b("⣅⣇⣉",key)){result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.None;return true;}
if(text==PdfNamedAction.b("⣅⣇⣉",key)){result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.First;return true;}
if(text==PdfNamedAction.b("⣅⣇⣉",key)){result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.Last;return true;}
if(text==PdfNamedAction.b("⣅⣇⣉",key)){result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.ForceEnd;return true;}
if(text==PdfNamedAction.b("⣅⣇⣉",key)){result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.AllowEnd;return true;}
// No match throws, so this method never returns false even though its signature allows it.
throw new System.ArgumentException(PdfNamedAction.b("⣅⣇⣉",key));}
/// <summary>
/// Five TokenType keyword members map one-to-one onto enum members; the case order does not matter
/// because each token type appears once.
/// </summary>
public override bool ParseToken(TokenReader reader,out LanvoDex.General.Paper.Css.Model.HangingPunctuation result){switch(reader.ᜅ()){
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFirst:result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.First;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLast:result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.Last;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllowEnd:result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.AllowEnd;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForceEnd:result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.ForceEnd;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.None;return true;
// An unknown token leaves result as None, which is also a valid parse result, so only the false
// return tells the two cases apart.
default:result=LanvoDex.General.Paper.Css.Model.HangingPunctuation.None;return false;}}}
