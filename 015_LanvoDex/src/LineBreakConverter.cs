/*
 * Converts the LineBreak values Auto, Loose, Normal and Strict to text and back, and maps keyword
 * tokens onto them. Format and the string TryParse both draw their strings from PdfNamedAction.b.
 * The token TryParse uses only token.Kind, and nothing is stored between calls.
 */
using System;

internal class LineBreakConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.LineBreak>
{
    public override string Format(
      LanvoDex.General.Paper.Css.Model.LineBreak value)
    {
      // Only the four named members have text; any other value throws ArgumentException.
      switch (value)
      {
        case LanvoDex.General.Paper.Css.Model.LineBreak.Auto:
          return LanvoDex.Actions.PdfNamedAction.b("", 10);
        case LanvoDex.General.Paper.Css.Model.LineBreak.Loose:
          return LanvoDex.Actions.PdfNamedAction.b("", 10);
        case LanvoDex.General.Paper.Css.Model.LineBreak.Normal:
          return LanvoDex.Actions.PdfNamedAction.b("", 10);
        case LanvoDex.General.Paper.Css.Model.LineBreak.Strict:
          return LanvoDex.Actions.PdfNamedAction.b("", 10);
        default:
          throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
      }
    }

    public override bool TryParse(
      string text,
      out LanvoDex.General.Paper.Css.Model.LineBreak result)
    {
      // Lowering the input makes the comparison case-insensitive. The strings are tried in the
      // order Auto, Loose, Normal, Strict and the first equal one decides. An input that matches
      // none throws instead of returning false, and a null text throws here.
      string lowered = text.ToLower();
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 8))
      {
        result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 8))
      {
        result = LanvoDex.General.Paper.Css.Model.LineBreak.Loose;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 8))
      {
        result = LanvoDex.General.Paper.Css.Model.LineBreak.Normal;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 8))
      {
        result = LanvoDex.General.Paper.Css.Model.LineBreak.Strict;
        return true;
      }
      throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }

    public override bool TryParse(
      Token token,
      out LanvoDex.General.Paper.Css.Model.LineBreak result)
    {
      LanvoDex.General.Paper.Css.Parser.TokenType kind = token.Kind;
      // The case order differs from Format, with Normal before Loose. Each case maps one token
      // kind to one member, so the order has no effect on the result.
      switch (kind)
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
          result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
          result = LanvoDex.General.Paper.Css.Model.LineBreak.Normal;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLoose:
          result = LanvoDex.General.Paper.Css.Model.LineBreak.Loose;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStrict:
          result = LanvoDex.General.Paper.Css.Model.LineBreak.Strict;
          return true;
        default:
          // Auto only fills the out parameter for tokens that are not one of the four keywords;
          // the false return carries the outcome.
          result = LanvoDex.General.Paper.Css.Model.LineBreak.Auto;
          return false;
      }
    }

    public LineBreakConverter()
    {
    }
}
