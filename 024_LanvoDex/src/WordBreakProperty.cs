/*
 * Declares the word-break property as a keyword property over WordBreak values, with token parsing
 * handled by the keyword base class.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class WordBreakProperty : KeywordProperty<WordBreak>
{
  internal WordBreakProperty(TokenReader token, IList<TokenReader> values) : base(PropertyType.WordBreak, token, values)
  {
  }

  internal WordBreakProperty(WordBreak value) : base(PropertyType.WordBreak, value)
  {
  }

  private WordBreakProperty()
  {
  }

  /// <summary>
  /// Relies on the private parameterless constructor so the base class can get a blank instance of
  /// this exact type.
  /// </summary>
  protected override TypedProperty<KeywordValue<WordBreak>> CreateEmpty()
  {
    return (TypedProperty<KeywordValue<WordBreak>>) new WordBreakProperty();
  }

  /// <summary>
  /// The initial value is Normal.
  /// </summary>
  public static WordBreakProperty Initial()
  {
    return new WordBreakProperty(WordBreak.Normal);
  }
}
