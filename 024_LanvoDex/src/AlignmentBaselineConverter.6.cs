/*
 * Converts the AlignmentBaseline enumeration to and from CSS forms through three overloads that
 * share one override name. One overload turns a member into text, one maps a parsed CssTerm's
 * token type to a member, and one looks a name up in a string table. Each overload covers the same
 * twelve members. The text for each member and each table key comes from PdfNamedAction.b, so no
 * literal names appear here. The string overload depends on the static KeywordIndex.apcb table,
 * which it fills on its first call and reuses on every later call.
 */
using System;
using System.Collections.Generic;

internal class AlignmentBaselineConverter : EnumConverterBase<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>
{
  /// <summary>
  /// Returns the text for a member from PdfNamedAction.b, with one case per member. Any value
  /// outside those twelve, such as an integer cast to the enum, falls to default and throws
  /// ArgumentException.
  /// </summary>
  public override string __n5feceb66ffc86f38d952786c(
    LanvoDex.General.Paper.Css.Model.AlignmentBaseline A_0)
  {
    int index = 1;
    switch (A_0)
    {
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical:
        return LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index);
      default:
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index));
    }
  }

  /// <summary>
  /// Maps a CSS term that is already tokenized by its token type from wji(), so this overload does
  /// no string comparison. Each of the twelve keyword tokens yields its member and true.
  /// </summary>
  public override bool __n5feceb66ffc86f38d952786c(
    CssTerm A_0,
    out LanvoDex.General.Paper.Css.Model.AlignmentBaseline A_1)
  {
    switch (A_0.wji())
    {
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseScript:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextBeforeEdge:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBeforeEdge:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge;
        return true;
    }
    // Any other token type returns false. The out parameter must still be assigned, so it gets
    // Baseline, which carries no meaning when the result is false.
    A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
    return false;
  }

  /// <summary>
  /// Parses a keyword name. The input is lowercased and looked up in the shared table to get a
  /// position from 0 to 11, and that position picks the member. A null input fails at ToLower with
  /// NullReferenceException. A name that is not found falls through to the final throw, so this
  /// overload never returns false.
  /// </summary>
  public override bool __n5feceb66ffc86f38d952786c(
    string A_0,
    out LanvoDex.General.Paper.Css.Model.AlignmentBaseline A_1)
  {
    int index = 15;
    // ToLower uses the current culture, so case folding follows that culture's rules. The lowered
    // text is then compared to the stored keys with the dictionary's default ordinal comparer.
    string key = A_0.ToLower();
    // The table is built once, on the first call, and kept in a static field, so later calls go
    // straight to the lookup. The capacity of 12 matches the twelve entries added.
    if (KeywordIndex.apcb == null)
    {
      Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
      // Each key's value is its position in this order: Baseline, UseScript, BeforeEdge,
      // TextBeforeEdge, AfterEdge, TextAfterEdge, Central, Middle, Ideographic, Alphabetic,
      // Hanging, Mathematical. The switch below decodes positions in that same order.
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 0);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 1);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 2);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 3);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 4);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 5);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 6);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 7);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 8);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 9);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 10);
      dictionary.Add(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index), 11);
      // The field is assigned only after all twelve entries are added.
      KeywordIndex.apcb = dictionary;
    }
    int num1;
    if (KeywordIndex.apcb.TryGetValue(key, out num1))
    {
      // The positions keep the table independent of the enum's own integer values: position 7
      // selects Middle whatever number Middle has.
      switch (num1)
      {
        case 0:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
          return true;
        case 1:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript;
          return true;
        case 2:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge;
          return true;
        case 3:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge;
          return true;
        case 4:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge;
          return true;
        case 5:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge;
          return true;
        case 6:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central;
          return true;
        case 7:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle;
          return true;
        case 8:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic;
          return true;
        case 9:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic;
          return true;
        case 10:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging;
          return true;
        case 11:
          A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical;
          return true;
      }
    }
    // Reached when the lowered name is not a key. The message text again comes from
    // PdfNamedAction.b.
    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, index));
  }
}
