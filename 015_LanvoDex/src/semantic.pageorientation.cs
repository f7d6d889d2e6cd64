/*
 * Converts PageOrientation between the enum and CSS text for Auto, Landscape and Portrait.
 * ToCssString and ParseKeyword both get their texts from PdfNamedAction.b, each passing its own
 * key constant. ParseToken maps TokenType keyword values directly. The two parsers fail in
 * different ways: ParseKeyword throws on unknown input, and ParseToken returns false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.General.Paper.Css;

internal class PageOrientationConverter:sprᴉ<LanvoDex.General.Paper.Css.Model.PageOrientation>{
/// <summary>
/// Each of the three members returns its own built text; any other value throws ArgumentException,
/// so a cast integer cannot produce output.
/// </summary>
public override string ToCssString(LanvoDex.General.Paper.Css.Model.PageOrientation value){const int key=14;switch(value){
case LanvoDex.General.Paper.Css.Model.PageOrientation.Auto:return PdfNamedAction.b("㉂㉄㉆",key);
case LanvoDex.General.Paper.Css.Model.PageOrientation.Landscape:return PdfNamedAction.b("㉂㉄㉆",key);
case LanvoDex.General.Paper.Css.Model.PageOrientation.Portrait:return PdfNamedAction.b("㉂㉄㉆",key);
default:throw new System.ArgumentException(PdfNamedAction.b("㉂㉄㉆",key));}}
/// <summary>
/// The lowercased keyword is compared in the order Auto, Landscape, Portrait and the first equal
/// text sets result; anything else, after those checks fail, throws ArgumentException.
/// </summary>
public override bool ParseKeyword(string keyword,out LanvoDex.General.Paper.Css.Model.PageOrientation result){const int key=0;string text=keyword.ToLower();
if(text==PdfNamedAction.b("㠙㠛㠝",key)){result=LanvoDex.General.Paper.Css.Model.PageOrientation.Auto;return true;}
if(text==PdfNamedAction.b("㠙㠛㠝",key)){result=LanvoDex.General.Paper.Css.Model.PageOrientation.Landscape;return true;}
if(text==PdfNamedAction.b("㠙㠛㠝",key)){result=LanvoDex.General.Paper.Css.Model.PageOrientation.Portrait;return true;}
throw new System.ArgumentException(PdfNamedAction.b("㠙㠛㠝",key));}
/// <summary>
/// The value from reader.ᜅ() selects the member; an unmatched token sets result to Auto and returns
/// false, so Auto is only meaningful when the method returns true.
/// </summary>
public override bool ParseToken(TokenReader reader,out LanvoDex.General.Paper.Css.Model.PageOrientation result){switch(reader.ᜅ()){
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:result=LanvoDex.General.Paper.Css.Model.PageOrientation.Auto;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLandscape:result=LanvoDex.General.Paper.Css.Model.PageOrientation.Landscape;return true;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPortrait:result=LanvoDex.General.Paper.Css.Model.PageOrientation.Portrait;return true;
default:result=LanvoDex.General.Paper.Css.Model.PageOrientation.Auto;return false;}}}
