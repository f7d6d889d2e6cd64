/*
 * FontWeightParser converts FontWeight keywords both ways. FormatWeight returns text for a member,
 * TryReadWeight maps a token type, and TryParseWeight matches lowercased text. Each method handles
 * only Bold, Bolder, Lighter and Normal, and has no case for any other weight.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontWeightParser : CssEnumParser<FontWeight>
{
  /// <summary>
  /// 将枚举属性转换为样式表中有效的字符串
  /// </summary>
  public override string FormatWeight(FontWeight fontWeight)
  {
    switch (fontWeight)
    {
      case FontWeight.Bolder:
        return PdfNamedAction.b("", 5);
      case FontWeight.Bold:
        return PdfNamedAction.b("", 5);
      case FontWeight.Lighter:
        return PdfNamedAction.b("", 5);
      case FontWeight.Normal:
        return PdfNamedAction.b("", 5);
      // Any other FontWeight value, such as a cast integer, throws ArgumentException.
      default:
        throw new ArgumentException(PdfNamedAction.b("", 5));
    }
  }

  /// <summary>
  /// 分析 token 中的 FontWeight 信息
  /// </summary>
  public override bool TryReadWeight(CssTokenReader token, out FontWeight value)
  {
    switch (token.GetTokenType())
    {
      case TokenType.KeywordBold:
        value = FontWeight.Bold;
        return true;
      case TokenType.KeywordBolder:
        value = FontWeight.Bolder;
        return true;
      case TokenType.KeywordLighter:
        value = FontWeight.Lighter;
        return true;
      case TokenType.KeywordNormal:
        value = FontWeight.Normal;
        return true;
      // A token that is not one of the four weight keywords returns false, with Normal as the
      // filler out value.
      default:
        value = FontWeight.Normal;
        return false;
    }
  }

  /// <summary>
  /// 分析css中的FontWeight信息
  /// </summary>
  public override bool TryParseWeight(string str, out FontWeight value)
  {
    // Lowercasing makes the match case-insensitive, and a null str throws NullReferenceException
    // here.
    string lower = str.ToLower();
    if (lower == PdfNamedAction.b("", 14))
    {
      value = FontWeight.Bold;
      return true;
    }
    if (lower == PdfNamedAction.b("", 14))
    {
      value = FontWeight.Bolder;
      return true;
    }
    if (lower == PdfNamedAction.b("", 14))
    {
      value = FontWeight.Lighter;
      return true;
    }
    if (lower == PdfNamedAction.b("", 14))
    {
      value = FontWeight.Normal;
      return true;
    }
    // Unmatched text throws ArgumentException, so this method never returns false.
    throw new ArgumentException(PdfNamedAction.b("", 14));
  }
}
