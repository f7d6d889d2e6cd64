/*
 * A CSS value made of two TextEmphasisPosition enum members. It can be parsed from two tokens or
 * built directly from enum values. Both directions use the same enum holder from EnumParser.xgk:
 * one parses each token, and the other turns each member back into text. BuildValue writes the
 * pair as two words separated by a space.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisPositionPair : CssValueNode
{
  private TextEmphasisPosition first;
  private TextEmphasisPosition second;

  internal TextEmphasisPositionPair(CssToken firstToken, CssToken secondToken)
    : base(firstToken)
  {
    CssUnitHolder<TextEmphasisPosition> holder = EnumParser.xgk<TextEmphasisPosition>();
    // The first token is checked before the second. A parse failure throws ParseException2
    // carrying the offending token.
    if (!holder.__n3fdba35f04dc8c462986c992(firstToken, out this.first))
      throw new ParseException2(firstToken);
    if (!holder.__n3fdba35f04dc8c462986c992(secondToken, out this.second))
      throw new ParseException2(secondToken);
  }

  /// <summary>
  /// Pairs built from enum values have no source tokens, so the base receives the token from
  /// CssToken.zcy().
  /// </summary>
  internal TextEmphasisPositionPair(TextEmphasisPosition first, TextEmphasisPosition second)
    : base(CssToken.zcy())
  {
    this.first = first;
    this.second = second;
  }

  [SpecialName]
  protected override string BuildValue()
  {
    CssUnitHolder<TextEmphasisPosition> holder = EnumParser.xgk<TextEmphasisPosition>();
    // For example, the Default pair prints as the holder's text for Above, a space, then its text
    // for Right.
    string format = "{0} {1}";
    object[] args = new object[2]
    {
      holder.__n6b51d431df5d7f141cbececc(first),
      holder.__n6b51d431df5d7f141cbececc(second)
    };
    return string.Format(format, args);
  }

  [SpecialName]
  public static TextEmphasisPositionPair Default()
  {
    return new TextEmphasisPositionPair(TextEmphasisPosition.Above, TextEmphasisPosition.Right);
  }

  [SpecialName]
  public TextEmphasisPosition First()
  {
    return this.first;
  }

  [SpecialName]
  public TextEmphasisPosition Second()
  {
    return this.second;
  }
}
