/*
 * Converts GridAlign values to and from keyword text and maps parser tokens onto them for the CSS
 * value parser. Format and the string TryParse mirror each other over Start, End, Center and
 * Stretch, while the Token overload works from token kinds rather than text.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class GridAlignConverter : ValueParser2<GridAlign>
{
  public override string Format(GridAlign val)
  {
    switch (val)
    {
      case GridAlign.Start:
        return PdfNamedAction.DecodeString("", 5);
      case GridAlign.End:
        return PdfNamedAction.DecodeString("", 5);
      case GridAlign.Center:
        return PdfNamedAction.DecodeString("", 5);
      case GridAlign.Stretch:
        return PdfNamedAction.DecodeString("", 5);
      // Values outside the four named members throw ArgumentException.
      default:
        throw new ArgumentException(PdfNamedAction.DecodeString("", 5));
    }
  }

  public override bool TryParse(
    string keyword,
    out GridAlign result)
  {
    // Lowercasing makes the match case-insensitive; the strings are tested in the order Start,
    // End, Center, Stretch, and the first match wins.
    string lower = keyword.ToLower();
    if (lower == PdfNamedAction.DecodeString("", 17))
    {
      result = GridAlign.Start;
      return true;
    }
    if (lower == PdfNamedAction.DecodeString("", 17))
    {
      result = GridAlign.End;
      return true;
    }
    if (lower == PdfNamedAction.DecodeString("", 17))
    {
      result = GridAlign.Center;
      return true;
    }
    // Text matching none of the four throws ArgumentException; the Token overload below is the one
    // that reports unmatched input by returning false.
    if (!(lower == PdfNamedAction.DecodeString("", 17)))
      throw new ArgumentException(PdfNamedAction.DecodeString("", 17));
    result = GridAlign.Stretch;
    return true;
  }

  public override bool TryParse(
    Token token,
    out GridAlign result)
  {
    TokenType tokenType = token.Kind;
    if (tokenType == TokenType.KeywordCenter)
    {
      result = GridAlign.Center;
      return true;
    }
    switch (tokenType)
    {
      case TokenType.KeywordEnd:
        result = GridAlign.End;
        return true;
      case TokenType.KeywordStart:
        result = GridAlign.Start;
        return true;
    }
    if (tokenType == TokenType.KeywordStretch)
    {
      result = GridAlign.Stretch;
      return true;
    }
    // Unmatched token kinds give false, with Start as a placeholder result.
    result = GridAlign.Start;
    return false;
  }
}
