/*
 * Converts the three BoxSizing values to and from CSS keyword text, using
 * PdfNamedAction.DecodeString for every string. TryParse lowercases its input before comparing,
 * and TryParseToken maps keyword token types. Format and TryParse throw ArgumentException when
 * nothing matches, while TryParseToken returns false.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BoxSizingConverter : CssValueConverter<BoxSizing>
{
  public override string Format(BoxSizing value)
  {
    int num = 6;
    switch (value)
    {
      case BoxSizing.ContentBox:
        return PdfNamedAction.DecodeString("398DE8", num);
      case BoxSizing.PaddingBox:
        return PdfNamedAction.DecodeString("398DE8", num);
      case BoxSizing.BorderBox:
        return PdfNamedAction.DecodeString("398DE8", num);
    }
    throw new ArgumentException(PdfNamedAction.DecodeString("398DE8", num));
  }

  public override bool TryParse(string value, out BoxSizing result)
  {
    int num = 18;
    // Lowercasing makes the match case-insensitive, so mixed-case input compares like its
    // lowercase form, and a null value throws NullReferenceException here.
    string text = value.ToLower();
    if (text != null)
    {
      if (text == PdfNamedAction.DecodeString("398DFD", num))
      {
        result = BoxSizing.ContentBox;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DF9", num))
      {
        result = BoxSizing.PaddingBox;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DFD", num))
      {
        result = BoxSizing.BorderBox;
        return true;
      }
    }
    throw new ArgumentException(PdfNamedAction.DecodeString("398DFD", num));
  }

  public override bool TryParseToken(TokenReader reader, out BoxSizing result)
  {
    TokenType tokenType = reader.GetTokenType();
    switch (tokenType)
    {
      case TokenType.KeywordBorderBox:
        result = BoxSizing.BorderBox;
        return true;
      case TokenType.KeywordPaddingBox:
        result = BoxSizing.PaddingBox;
        return true;
      case TokenType.KeywordContentBox:
        result = BoxSizing.ContentBox;
        return true;
    }
    // ContentBox only fills the out parameter when the token is not one of the three box keywords,
    // and the false return tells callers to ignore it.
    result = BoxSizing.ContentBox;
    return false;
  }
}
