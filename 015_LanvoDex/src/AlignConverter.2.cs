/*
 * Converts between the Align enum and its text keywords in both directions. Format maps each enum
 * member to a keyword string. One TryParse overload chooses a member from the type of the reader's
 * current token, and the other matches lowercased text. The three methods work independently and
 * share no state.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class AlignConverter : KeywordConverter<Align> {
  public override string Format(Align value) {
    Align align = value;
    switch (align) {
      case Align.Top:
        return "";
      case Align.Center:
        return "";
      case Align.Bottom:
        return "";
      case Align.Left:
        return "";
      case Align.Right:
        return "";
      // Reached for any value not matched above, such as an integer cast to Align.
      default:
        string exceptionMessage = "";
        throw new ArgumentException(exceptionMessage);
    }
  }

  /// <summary>
  /// The five keyword token types map one to one onto members. Any other token returns false with
  /// Top as a placeholder, so callers must check the result before using it.
  /// </summary>
  public override bool TryParse(TokenReader reader, out Align result) {
    TokenType type = reader.GetTokenType();
    switch (type) {
      case TokenType.KeywordLeft:
        result = Align.Left;
        return true;
      case TokenType.KeywordCenter:
        result = Align.Center;
        return true;
      case TokenType.KeywordRight:
        result = Align.Right;
        return true;
      case TokenType.KeywordTop:
        result = Align.Top;
        return true;
      case TokenType.KeywordBottom:
        result = Align.Bottom;
        return true;
      default:
        result = Align.Top;
        return false;
    }
  }

  /// <summary>
  /// Unknown text throws ArgumentException instead of returning false, so every completed call
  /// returns true. ToLower makes the comparison case-insensitive under the current culture.
  /// </summary>
  public override bool TryParse(string text, out Align result) {
    string strA = text.ToLower();
    if (string.Equals(strA, ""))
      result = Align.Top;
    else if (string.Equals(strA, ""))
      result = Align.Center;
    else if (string.Equals(strA, ""))
      result = Align.Bottom;
    else if (string.Equals(strA, ""))
      result = Align.Left;
    else if (string.Equals(strA, ""))
      result = Align.Right;
    else
      throw new ArgumentException("");
    return true;
  }
}
