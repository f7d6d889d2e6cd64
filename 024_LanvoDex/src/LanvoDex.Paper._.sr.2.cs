/*
 * FontStretchParser converts FontStretch values to and from text. FormatStretch turns a value into
 * a string, TryParseStretch matches lowercased text, and TryReadStretch maps the current token's
 * type. The two parsing paths fail differently: the string path throws ArgumentException, while
 * the token path returns false. No fields are declared here, and each method works only from its
 * arguments.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontStretchParser : CssEnumParser<FontStretch>
{
  /// <summary>
  /// 将枚举属性转换为样式表中有效的字符串
  /// </summary>
  public override string FormatStretch(FontStretch fontStretch)
  {
    // Each of the nine named members returns text from PdfNamedAction.b. A newly added enum member
    // needs its own case here, or it falls through to the throwing default.
    switch (fontStretch)
    {
      case FontStretch.Condensed:
        return PdfNamedAction.b("", 15);
      case FontStretch.ExtraCondensed:
        return PdfNamedAction.b("", 15);
      case FontStretch.ExtraExpanded:
        return PdfNamedAction.b("", 15);
      case FontStretch.Normal:
        return PdfNamedAction.b("", 15);
      case FontStretch.SemiCondensed:
        return PdfNamedAction.b("", 15);
      case FontStretch.SemiExpanded:
        return PdfNamedAction.b("", 15);
      case FontStretch.UltraCondensed:
        return PdfNamedAction.b("", 15);
      case FontStretch.UltraExpanded:
        return PdfNamedAction.b("", 15);
      case FontStretch.Expanded:
        return PdfNamedAction.b("", 15);
      // Any value outside the nine handled members, such as an integer cast to FontStretch,
      // reaches this point and throws ArgumentException.
      default:
        throw new ArgumentException(PdfNamedAction.b("", 15));
    }
  }

  /// <summary>
  /// 分析css中的FontStretch信息
  /// </summary>
  public override bool TryParseStretch(string str, out FontStretch value)
  {
    // Lowercasing first makes the match case-insensitive, and ToLower uses the current culture. A
    // null str throws NullReferenceException here, before any comparison runs.
    string lower = str.ToLower();
    // The checks run in order and the first equal one returns, so branch order decides which
    // member a matching string maps to.
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.Normal;
      return true;
    }
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.UltraCondensed;
      return true;
    }
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.ExtraCondensed;
      return true;
    }
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.Condensed;
      return true;
    }
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.SemiCondensed;
      return true;
    }
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.SemiExpanded;
      return true;
    }
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.Expanded;
      return true;
    }
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.ExtraExpanded;
      return true;
    }
    if (lower == PdfNamedAction.b("", 16))
    {
      value = FontStretch.UltraExpanded;
      return true;
    }
    // This method never returns false: unmatched text throws ArgumentException and leaves value
    // unassigned, so callers must catch the exception.
    throw new ArgumentException(PdfNamedAction.b("", 16));
  }

  /// <summary>
  /// 分析 token 中的 FontStretch 信息
  /// </summary>
  public override bool TryReadStretch(CssTokenReader token, out FontStretch value)
  {
    // Only GetTokenType is called on the reader, so the result depends on the token's type alone.
    switch (token.GetTokenType())
    {
      case TokenType.KeywordCondensed:
        value = FontStretch.Condensed;
        return true;
      case TokenType.KeywordExpanded:
        value = FontStretch.Expanded;
        return true;
      case TokenType.KeywordExtraCondensed:
        value = FontStretch.ExtraCondensed;
        return true;
      case TokenType.KeywordExtraExpanded:
        value = FontStretch.ExtraExpanded;
        return true;
      case TokenType.KeywordNormal:
        value = FontStretch.Normal;
        return true;
      case TokenType.KeywordSemiCondensed:
        value = FontStretch.SemiCondensed;
        return true;
      case TokenType.KeywordSemiExpanded:
        value = FontStretch.SemiExpanded;
        return true;
      case TokenType.KeywordUltraCondensed:
        value = FontStretch.UltraCondensed;
        return true;
      case TokenType.KeywordUltraExpanded:
        value = FontStretch.UltraExpanded;
        return true;
      // Unrecognised token types return false, and Normal is assigned only because an out
      // parameter must be set.
      default:
        value = FontStretch.Normal;
        return false;
    }
  }
}
