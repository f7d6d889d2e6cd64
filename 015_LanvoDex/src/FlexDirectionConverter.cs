/*
 * Converts FlexDirection values to text and back, and maps keyword tokens onto the same four
 * values. Format and the string TryParse each cover Row, RowReverse, Column and ColumnReverse, and
 * every piece of text comes from PdfNamedAction.b. A formatted value therefore parses back only
 * while the two methods stay in step. The token TryParse works only from token.Kind and never
 * looks at text. No state is kept between calls.
 */
using System;

internal class FlexDirectionConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.FlexDirection>
{
    public override string Format(
      LanvoDex.General.Paper.Css.Model.FlexDirection value)
    {
      // Any value outside the four named members, such as an integer cast to the enum, reaches
      // default and throws instead of returning text.
      switch (value)
      {
        case LanvoDex.General.Paper.Css.Model.FlexDirection.Row:
          return LanvoDex.Actions.PdfNamedAction.b("", 2);
        case LanvoDex.General.Paper.Css.Model.FlexDirection.RowReverse:
          return LanvoDex.Actions.PdfNamedAction.b("", 2);
        case LanvoDex.General.Paper.Css.Model.FlexDirection.Column:
          return LanvoDex.Actions.PdfNamedAction.b("", 2);
        case LanvoDex.General.Paper.Css.Model.FlexDirection.ColumnReverse:
          return LanvoDex.Actions.PdfNamedAction.b("", 2);
        default:
          throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
      }
    }

    public override bool TryParse(
      string text,
      out LanvoDex.General.Paper.Css.Model.FlexDirection result)
    {
      // Lowering with the current culture makes the match case-insensitive, and a null text throws
      // here before any comparison. The ordinal == checks run in order and the first equal string
      // wins. An unmatched string throws, so this overload never returns false.
      string lowered = text.ToLower();
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 18))
      {
        result = LanvoDex.General.Paper.Css.Model.FlexDirection.Row;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 18))
      {
        result = LanvoDex.General.Paper.Css.Model.FlexDirection.RowReverse;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 18))
      {
        result = LanvoDex.General.Paper.Css.Model.FlexDirection.Column;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 18))
      {
        result = LanvoDex.General.Paper.Css.Model.FlexDirection.ColumnReverse;
        return true;
      }
      throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }

    public override bool TryParse(
      Token token,
      out LanvoDex.General.Paper.Css.Model.FlexDirection result)
    {
      LanvoDex.General.Paper.Css.Parser.TokenType kind = token.Kind;
      switch (kind)
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRow:
          result = LanvoDex.General.Paper.Css.Model.FlexDirection.Row;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRowReverse:
          result = LanvoDex.General.Paper.Css.Model.FlexDirection.RowReverse;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumn:
          result = LanvoDex.General.Paper.Css.Model.FlexDirection.Column;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumnReverse:
          result = LanvoDex.General.Paper.Css.Model.FlexDirection.ColumnReverse;
          return true;
        default:
          // Row only fills the out parameter; callers must test the false return, not the result.
          result = LanvoDex.General.Paper.Css.Model.FlexDirection.Row;
          return false;
      }
    }

    public FlexDirectionConverter()
    {
    }
}
