/*
 * Converts the three GridFlow values None, Rows and Columns to text and back, and maps keyword
 * tokens onto them. Format and the string TryParse both take their text from PdfNamedAction.b, so
 * a formatted value parses back only while the two stay matched. The token TryParse looks only at
 * token.Kind.
 */
using System;

internal class GridFlowConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.GridFlow>
{
    public override string Format(
      LanvoDex.General.Paper.Css.Model.GridFlow value)
    {
      switch (value)
      {
        case LanvoDex.General.Paper.Css.Model.GridFlow.None:
          return LanvoDex.Actions.PdfNamedAction.b("", 8);
        case LanvoDex.General.Paper.Css.Model.GridFlow.Rows:
          return LanvoDex.Actions.PdfNamedAction.b("", 8);
        case LanvoDex.General.Paper.Css.Model.GridFlow.Columns:
          return LanvoDex.Actions.PdfNamedAction.b("", 8);
        default:
          throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
      }
    }

    public override bool TryParse(
      string text,
      out LanvoDex.General.Paper.Css.Model.GridFlow result)
    {
      // Lowering with the current culture makes matching case-insensitive, then ordinal == tests
      // run in the order None, Rows, Columns. No match throws, so this overload never returns
      // false, and a null text throws at ToLower.
      string lowered = text.ToLower();
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16))
      {
        result = LanvoDex.General.Paper.Css.Model.GridFlow.None;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16))
      {
        result = LanvoDex.General.Paper.Css.Model.GridFlow.Rows;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16))
      {
        result = LanvoDex.General.Paper.Css.Model.GridFlow.Columns;
        return true;
      }
      throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    public override bool TryParse(
      Token token,
      out LanvoDex.General.Paper.Css.Model.GridFlow result)
    {
      LanvoDex.General.Paper.Css.Parser.TokenType kind = token.Kind;
      switch (kind)
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
          result = LanvoDex.General.Paper.Css.Model.GridFlow.None;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRows:
          result = LanvoDex.General.Paper.Css.Model.GridFlow.Rows;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumns:
          result = LanvoDex.General.Paper.Css.Model.GridFlow.Columns;
          return true;
        default:
          // None only fills the out parameter when the token is not one of the three keywords;
          // check the returned false.
          result = LanvoDex.General.Paper.Css.Model.GridFlow.None;
          return false;
      }
    }

    public GridFlowConverter()
    {
    }
}
