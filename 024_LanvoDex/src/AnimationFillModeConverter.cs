/*
 * Converts AnimationFillMode values to and from CSS keyword text: Format returns decoded strings,
 * TryParse matches lowercased input, and TryParseToken maps keyword token types from a
 * TokenReader. Each string is produced by PdfNamedAction.DecodeString with a per-method num.
 * Unmatched input makes Format and TryParse throw ArgumentException, while TryParseToken returns
 * false.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationFillModeConverter : CssValueConverter<AnimationFillMode>
{
  public override string Format(AnimationFillMode value)
  {
    int num = 2;
    switch (value)
    {
      case AnimationFillMode.None:
        return PdfNamedAction.DecodeString("398DE8", num);
      case AnimationFillMode.Forwards:
        return PdfNamedAction.DecodeString("398DE8", num);
      case AnimationFillMode.Backwards:
        return PdfNamedAction.DecodeString("398DE8", num);
      case AnimationFillMode.Both:
        return PdfNamedAction.DecodeString("398DE8", num);
    }
    throw new ArgumentException(PdfNamedAction.DecodeString("398DE8", num));
  }

  public override bool TryParseToken(TokenReader reader, out AnimationFillMode result)
  {
    TokenType tokenType = reader.GetTokenType();
    // None and Both are tested before the switch, and this order does not change the result
    // because each token type matches at most one branch.
    if (tokenType == TokenType.KeywordNone)
    {
      result = AnimationFillMode.None;
      return true;
    }
    if (tokenType == TokenType.KeywordBoth)
    {
      result = AnimationFillMode.Both;
      return true;
    }
    switch (tokenType)
    {
      case TokenType.KeywordForwards:
        result = AnimationFillMode.Forwards;
        return true;
      case TokenType.KeywordBackwards:
        result = AnimationFillMode.Backwards;
        return true;
    }
    // On an unmatched token the out value is set to None, which callers must ignore because the
    // method returns false.
    result = AnimationFillMode.None;
    return false;
  }

  public override bool TryParse(string value, out AnimationFillMode result)
  {
    int num = 16;
    string text = value.ToLower();
    if (text != null)
    {
      if (text == PdfNamedAction.DecodeString("398DF9", num))
      {
        result = AnimationFillMode.None;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DFD", num))
      {
        result = AnimationFillMode.Forwards;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DFC", num))
      {
        result = AnimationFillMode.Backwards;
        return true;
      }
      if (text == PdfNamedAction.DecodeString("398DED", num))
      {
        result = AnimationFillMode.Both;
        return true;
      }
    }
    // Lowercased text that matched none of the four keywords ends here, so this TryParse either
    // returns true or throws and never returns false.
    throw new ArgumentException(PdfNamedAction.DecodeString("398DFD", num));
  }
}
