/*
 * Maps the five HangingPunctuation values (None, First, Last, ForceEnd and AllowEnd) to keyword
 * text and back, and maps tokenizer keyword kinds onto the same values. Format and the string
 * TryParse get their keyword text from PdfNamedAction.DecodeString, while the Token overload reads
 * only Token.Kind and never touches text.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class HangingPunctuationConverter : ValueParser2<HangingPunctuation>
{
  public override string Format(HangingPunctuation val)
  {
    switch (val)
    {
      case HangingPunctuation.None:
        return PdfNamedAction.DecodeString("", 3);
      case HangingPunctuation.First:
        return PdfNamedAction.DecodeString("", 3);
      case HangingPunctuation.Last:
        return PdfNamedAction.DecodeString("", 3);
      case HangingPunctuation.ForceEnd:
        return PdfNamedAction.DecodeString("", 3);
      case HangingPunctuation.AllowEnd:
        return PdfNamedAction.DecodeString("", 3);
      // An undefined enum value, for example one cast from an integer, throws ArgumentException.
      default:
        throw new ArgumentException(PdfNamedAction.DecodeString("", 3));
    }
  }

  public override bool TryParse(
    string keyword,
    out HangingPunctuation result)
  {
    // The input is lowercased, so the string comparisons below ignore case; a null keyword throws
    // before the first test.
    string lower = keyword.ToLower();
    if (lower == PdfNamedAction.DecodeString("", 7))
    {
      result = HangingPunctuation.None;
      return true;
    }
    if (lower == PdfNamedAction.DecodeString("", 7))
    {
      result = HangingPunctuation.First;
      return true;
    }
    if (lower == PdfNamedAction.DecodeString("", 7))
    {
      result = HangingPunctuation.Last;
      return true;
    }
    if (lower == PdfNamedAction.DecodeString("", 7))
    {
      result = HangingPunctuation.ForceEnd;
      return true;
    }
    // Once None, First, Last and ForceEnd have failed, only the AllowEnd text succeeds; any other
    // string throws ArgumentException, so this overload never returns false.
    if (!(lower == PdfNamedAction.DecodeString("", 7)))
      throw new ArgumentException(PdfNamedAction.DecodeString("", 7));
    result = HangingPunctuation.AllowEnd;
    return true;
  }

  public override bool TryParse(
    Token token,
    out HangingPunctuation result)
  {
    TokenType tokenType = token.Kind;
    switch (tokenType)
    {
      case TokenType.KeywordNone:
        result = HangingPunctuation.None;
        return true;
      case TokenType.KeywordFirst:
        result = HangingPunctuation.First;
        return true;
      case TokenType.KeywordLast:
        result = HangingPunctuation.Last;
        return true;
      case TokenType.KeywordAllowEnd:
        result = HangingPunctuation.AllowEnd;
        return true;
      case TokenType.KeywordForceEnd:
        result = HangingPunctuation.ForceEnd;
        return true;
      // Unrecognised kinds set None and return false; because None is also a real value, only the
      // return value tells a match from a miss.
      default:
        result = HangingPunctuation.None;
        return false;
    }
  }
}
