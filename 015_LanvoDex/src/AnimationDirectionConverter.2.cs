/*
 * Converts between the AnimationDirection enum and its keywords. Format turns a member into text.
 * One TryParse overload matches lowercased text, and the other maps the reader's current token
 * type onto a member. The two parsers differ on unmatched input: the text overload throws, while
 * the token overload returns false with Normal as a placeholder.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class AnimationDirectionConverter : KeywordConverter<AnimationDirection> {
  public override string Format(AnimationDirection value) {
    AnimationDirection direction = value;
    switch (direction) {
      case AnimationDirection.Normal:
        return "";
      case AnimationDirection.Reverse:
        return "";
      case AnimationDirection.Alternate:
        return "";
      case AnimationDirection.AlternateReverse:
        return "";
      // Reached for any value not matched above, such as an integer cast to AnimationDirection.
      default:
        string exceptionMessage = "";
        throw new ArgumentException(exceptionMessage);
    }
  }

  /// <summary>
  /// Because an unmatched string throws ArgumentException, true is the only value this overload
  /// returns. Callers that need a non-throwing check should use the token overload.
  /// </summary>
  public override bool TryParse(
    string text,
    out AnimationDirection result)
  {
    string strA = text.ToLower();
    if (string.Equals(strA, ""))
      result = AnimationDirection.Normal;
    else if (string.Equals(strA, ""))
      result = AnimationDirection.Reverse;
    else if (string.Equals(strA, ""))
      result = AnimationDirection.Alternate;
    else if (string.Equals(strA, ""))
      result = AnimationDirection.AlternateReverse;
    else
      throw new ArgumentException("");
    return true;
  }

  /// <summary>
  /// The four direction keyword token types map one to one onto members. KeywordInfinite has its
  /// own case but gives the same result as default: false, with Normal as a placeholder.
  /// </summary>
  public override bool TryParse(TokenReader reader, out AnimationDirection result) {
    switch (reader.GetTokenType()) {
      case TokenType.KeywordNormal:
        result = AnimationDirection.Normal;
        return true;
      case TokenType.KeywordReverse:
        result = AnimationDirection.Reverse;
        return true;
      case TokenType.KeywordAlternate:
        result = AnimationDirection.Alternate;
        return true;
      case TokenType.KeywordAlternateReverse:
        result = AnimationDirection.AlternateReverse;
        return true;
      case TokenType.KeywordInfinite:
        result = AnimationDirection.Normal;
        return false;
      default:
        result = AnimationDirection.Normal;
        return false;
    }
  }
}
