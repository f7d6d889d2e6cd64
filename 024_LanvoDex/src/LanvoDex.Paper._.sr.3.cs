/*
 * BorderCollapseParser converts between BorderCollapse values and text. FormatBorderCollapse
 * returns a string for each member, TryParseBorderCollapse matches lowercased text, and
 * TryReadBorderCollapse maps a token type.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderCollapseParser : CssEnumParser<BorderCollapse>
{
  /// <summary>
  /// 将枚举属性转换为样式表中有效的字符串
  /// </summary>
  public override string FormatBorderCollapse(BorderCollapse display)
  {
    switch (display)
    {
      case BorderCollapse.Collapse:
        return PdfNamedAction.b("", 17);
      case BorderCollapse.Separate:
        return PdfNamedAction.b("", 17);
      // Only Collapse and Separate are handled, so any other value, such as a cast integer, throws
      // ArgumentException.
      default:
        throw new ArgumentException(PdfNamedAction.b("", 17));
    }
  }

  /// <summary>
  /// 分析css中的BorderCollapse信息
  /// </summary>
  public override bool TryParseBorderCollapse(string str, out BorderCollapse value)
  {
    // A null str throws NullReferenceException here.
    string lower = str.ToLower();
    if (lower == PdfNamedAction.b("", 12))
    {
      value = BorderCollapse.Collapse;
      return true;
    }
    if (lower == PdfNamedAction.b("", 12))
    {
      value = BorderCollapse.Separate;
      return true;
    }
    // Text that matches neither check throws ArgumentException instead of returning false.
    throw new ArgumentException(PdfNamedAction.b("", 12));
  }

  /// <summary>
  /// 分析token中的BorderCollapse信息
  /// </summary>
  public override bool TryReadBorderCollapse(CssTokenReader token, out BorderCollapse value)
  {
    switch (token.GetTokenType())
    {
      case TokenType.KeywordCollapse:
        value = BorderCollapse.Collapse;
        return true;
      case TokenType.KeywordSeparate:
        value = BorderCollapse.Separate;
        return true;
      default:
        // Unknown token types return false, and Collapse is only the required out value, not a
        // parsed result.
        value = BorderCollapse.Collapse;
        return false;
    }
  }
}
