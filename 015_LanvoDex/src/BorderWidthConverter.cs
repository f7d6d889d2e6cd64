/*
 * Translates between the BorderWidth enum and keyword text for the CSS value parser: ToKeyword
 * turns a value into text, ParseKeyword reads text back, and TryParse reads a tokenizer Token
 * instead of text. All keyword strings come from PdfNamedAction.DecodeString.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderWidthConverter : ValueParser2<BorderWidth>
{
  /// <summary>
  /// Values outside Thin, Medium and Thick, such as an integer cast to BorderWidth, throw
  /// ArgumentException.
  /// </summary>
  public override string ToKeyword(BorderWidth val)
  {
    switch (val)
    {
      case BorderWidth.Thin:
        return PdfNamedAction.DecodeString("", 9);
      case BorderWidth.Medium:
        return PdfNamedAction.DecodeString("", 9);
      case BorderWidth.Thick:
        return PdfNamedAction.DecodeString("", 9);
      default:
        throw new ArgumentException(PdfNamedAction.DecodeString("", 9));
    }
  }

  public override bool ParseKeyword(
    string keyword,
    out BorderWidth result)
  {
    // Lowercasing makes the comparisons case-insensitive; ToLower uses the current culture, and a
    // null keyword throws before any comparison is made.
    string lower = keyword.ToLower();
    if (lower == PdfNamedAction.DecodeString("", 2))
    {
      result = BorderWidth.Medium;
      return true;
    }
    if (lower == PdfNamedAction.DecodeString("", 2))
    {
      result = BorderWidth.Thick;
      return true;
    }
    // Medium and Thick were tested above, so only the Thin text gets past this check; any other
    // string throws ArgumentException, so this method either returns true or throws.
    if (!(lower == PdfNamedAction.DecodeString("", 2)))
      throw new ArgumentException(PdfNamedAction.DecodeString("", 2));
    result = BorderWidth.Thin;
    return true;
  }

  public override bool TryParse(
    Token token,
    out BorderWidth result)
  {
    TokenType tokenType = token.Kind();
    switch (tokenType)
    {
      case TokenType.KeywordThin:
        result = BorderWidth.Thin;
        return true;
      case TokenType.KeywordThick:
        result = BorderWidth.Thick;
        return true;
      case TokenType.KeywordMedium:
        result = BorderWidth.Medium;
        return true;
      // Any other token kind reports false with Thin as a placeholder result, so callers must
      // check the return value before using result.
      default:
        result = BorderWidth.Thin;
        return false;
    }
  }
}
