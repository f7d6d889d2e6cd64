/*
 * Converts between the AlignItems enum and its CSS keyword text in three ways: Format turns a
 * value into a string, TryParse matches raw text after lowercasing it, and TryParseToken maps the
 * keyword token type read from a TokenReader. Every keyword string comes from
 * PdfNamedAction.DecodeString, given a key and the method's local num. Format and TryParse report
 * unmatched input by throwing ArgumentException, while TryParseToken reports it by returning
 * false.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignItemsConverter : CssValueConverter<AlignItems>
{
  public override string Format(AlignItems value)
  {
    // The same num goes with every key in this method, so each decoded string depends on both the
    // key and this number.
    int num = 13;
    switch (value)
    {
      case AlignItems.FlexStart:
        return PdfNamedAction.DecodeString("398DE8", num);
      case AlignItems.FlexEnd:
        return PdfNamedAction.DecodeString("398DE8", num);
      case AlignItems.Center:
        return PdfNamedAction.DecodeString("398DE8", num);
      case AlignItems.Baseline:
        return PdfNamedAction.DecodeString("398DE8", num);
      case AlignItems.Stretch:
        return PdfNamedAction.DecodeString("398DE8", num);
    }
    // Reached only for a value outside the five named cases, such as an integer cast to
    // AlignItems.
    throw new ArgumentException(PdfNamedAction.DecodeString("398DE8", num));
  }

  public override bool TryParse(string value, out AlignItems result)
  {
    int num = 12;
    // A null value throws NullReferenceException here, before any comparison is made.
    string text = value.ToLower();
    if (text != null)
    {
      if (text == PdfNamedAction.DecodeString("398DFD", num))
      {
        result = AlignItems.FlexStart;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DFC", num))
      {
        result = AlignItems.FlexEnd;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DE0", num))
      {
        result = AlignItems.Center;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DFC", num))
      {
        result = AlignItems.Baseline;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DE0", num))
      {
        result = AlignItems.Stretch;
        return true;
      }
    }
    throw new ArgumentException(PdfNamedAction.DecodeString("398DE8", num));
  }

  public override bool TryParseToken(TokenReader reader, out AlignItems result)
  {
    TokenType tokenType = reader.GetTokenType();
    switch (tokenType)
    {
      case TokenType.KeywordStretch:
        result = AlignItems.Stretch;
        return true;
      case TokenType.KeywordFlexStart:
        result = AlignItems.FlexStart;
        return true;
      case TokenType.KeywordFlexEnd:
        result = AlignItems.FlexEnd;
        return true;
      case TokenType.KeywordCenter:
        result = AlignItems.Center;
        return true;
      case TokenType.KeywordBaseline:
        result = AlignItems.Baseline;
        return true;
    }
    // FlexStart fills the out parameter only because one is required, and callers should ignore it
    // since the result is false.
    result = AlignItems.FlexStart;
    return false;
  }
}
