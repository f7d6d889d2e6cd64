/*
 * Converts the two MarqueeDirection values Reverse and Forward to text and back, and maps keyword
 * tokens onto them. The token overload comes before the string overload, but neither calls the
 * other. Format and the string TryParse both depend on the same PdfNamedAction.b strings to
 * round-trip a value.
 */
using System;

internal class MarqueeDirectionConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.MarqueeDirection>
{
    public override string Format(
      LanvoDex.General.Paper.Css.Model.MarqueeDirection value)
    {
      // Values other than Reverse and Forward, such as an integer cast to the enum, throw
      // ArgumentException.
      switch (value)
      {
        case LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse:
          return LanvoDex.Actions.PdfNamedAction.b("", 11);
        case LanvoDex.General.Paper.Css.Model.MarqueeDirection.Forward:
          return LanvoDex.Actions.PdfNamedAction.b("", 11);
        default:
          throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
      }
    }

    public override bool TryParse(
      Token token,
      out LanvoDex.General.Paper.Css.Model.MarqueeDirection result)
    {
      LanvoDex.General.Paper.Css.Parser.TokenType kind = token.Kind;
      // Any token kind other than the two keywords returns false, and Reverse only fills the out
      // parameter.
      switch (kind)
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
          result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForward:
          result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Forward;
          return true;
        default:
          result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse;
          return false;
      }
    }

    public override bool TryParse(
      string text,
      out LanvoDex.General.Paper.Css.Model.MarqueeDirection result)
    {
      // Lowering makes the match case-insensitive, and Reverse is tested before Forward. Unmatched
      // text throws ArgumentException, so this overload only ever returns true, and a null text
      // throws at ToLower.
      string lowered = text.ToLower();
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16))
      {
        result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Reverse;
        return true;
      }
      if (lowered == LanvoDex.Actions.PdfNamedAction.b("", 16))
      {
        result = LanvoDex.General.Paper.Css.Model.MarqueeDirection.Forward;
        return true;
      }
      throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    public MarqueeDirectionConverter()
    {
    }
}
