/*
 * Converts marquee speed values between the enum and CSS text. It writes each of the three speeds
 * as a string and reads a speed from either a token reader or a raw string; token parsing reports
 * failure by return value, while string parsing throws.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Annotations;

internal class MarqueeSpeedCssParser : CssValueConverter<MarqueeSpeed> {
  public override string ToCssString(MarqueeSpeed value) {
    int stringKey = 10;

    switch (value) {
      case MarqueeSpeed.Slow:
        return Pdf3DRendermode.b("募", stringKey);
      case MarqueeSpeed.Normal:
        return Pdf3DRendermode.b("募", stringKey);
      case MarqueeSpeed.Fast:
        return Pdf3DRendermode.b("募", stringKey);
    }

    // Reached only for a value outside the three named speeds, such as an integer cast to the
    // enum.
    throw new ArgumentException(Pdf3DRendermode.b("共", stringKey));
  }


  public override bool TryParseToken(CssTokenReader reader, out MarqueeSpeed result) {
    TokenType tokenType = reader.ᜅ();

    if (tokenType == TokenType.KeywordNormal) {
      result = MarqueeSpeed.Normal;
      return true;
    }

    switch (tokenType) {
      case TokenType.KeywordSlow:
        result = MarqueeSpeed.Slow;
        return true;
      case TokenType.KeywordFast:
        result = MarqueeSpeed.Fast;
        return true;
      default:
        // An out parameter must be assigned even on failure, so Slow is set here, but callers
        // should go by the false return.
        result = MarqueeSpeed.Slow;
        return false;
    }
  }


  public override bool TryParseString(string value, out MarqueeSpeed result) {
    int stringKey = 16;
    // A null value throws here, and lowering lets input of any letter case meet the same
    // comparison.
    string lowered = value.ToLower();

    if (lowered == Pdf3DRendermode.b("売", stringKey)) {
      result = MarqueeSpeed.Slow;
      return true;
    }

    if (lowered == Pdf3DRendermode.b("売", stringKey)) {
      result = MarqueeSpeed.Normal;
      return true;
    }

    if (lowered == Pdf3DRendermode.b("売", stringKey)) {
      result = MarqueeSpeed.Fast;
      return true;
    }

    // Unmatched text throws rather than returning false, unlike TryParseToken.
    throw new ArgumentException(Pdf3DRendermode.b("売", stringKey));
  }
}
