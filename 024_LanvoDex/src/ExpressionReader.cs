/*
 * Converts one CSS component value into a CssLength by reading its leading number and taking the
 * unit from the token type. Parse wraps TryParse and throws when no length results. The
 * constructor flag decides whether unit-less values fall back to a plain Number; otherwise bare
 * numbers become pixels and any zero becomes a unitless zero.
 */
using LanvoDex.General.Paper.Css.Dom;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Text.RegularExpressions;

internal class ExpressionReader : ILengthConverter<CssLength>
{
  /// <summary>
  /// When true, any value whose token type maps to no unit becomes a unitless Number and returns
  /// before the pixel and zero rules below run.
  /// </summary>
  private bool allowUnitless;

  private static Regex numberPattern;

  public ExpressionReader()
    : this(false)
  {
  }

  public ExpressionReader(bool allowUnitless)
  {
    this.allowUnitless = allowUnitless;
  }

  public override bool TryParse(ComponentValue2 value, out CssLength length)
  {
    // Only the numeric prefix of the text is matched; the unit suffix is ignored here and comes
    // from the token type instead.
    Match match = ExpressionReader.GetNumberPattern().Match(value.GetText());
    length = (CssLength) null;
    if (!match.Success)
      return false;
    float result = float.Parse(match.Value, (IFormatProvider) CssLength.Culture);
    switch (value.GetTokenType())
    {
      case TokenType.ValueEms:
        length = new CssLength(result, CssUnitType.Ems);
        break;
      case TokenType.ValueExs:
        length = new CssLength(result, CssUnitType.Exs);
        break;
      case TokenType.ValuePx:
        length = new CssLength(result, CssUnitType.Px);
        break;
      case TokenType.ValueCm:
        length = new CssLength(result, CssUnitType.Cm);
        break;
      case TokenType.ValueMm:
        length = new CssLength(result, CssUnitType.Mm);
        break;
      case TokenType.ValueIn:
        length = new CssLength(result, CssUnitType.In);
        break;
      case TokenType.ValuePt:
        length = new CssLength(result, CssUnitType.Pt);
        break;
      case TokenType.ValuePc:
        length = new CssLength(result, CssUnitType.Pc);
        break;
      // Angles and generic dimensions leave length null, so they fail unless allowUnitless is set.
      case TokenType.ValueDeg:
      case TokenType.ValueRad:
      case TokenType.ValueGrad:
      case TokenType.ValueDimension:
        break;
      case TokenType.ValueMs:
        length = new CssLength(result, CssUnitType.Ms);
        break;
      case TokenType.ValueS:
        length = new CssLength(result, CssUnitType.S);
        break;
      case TokenType.ValueHz:
        length = new CssLength(result, CssUnitType.Hz);
        break;
      case TokenType.ValueKhz:
        length = new CssLength(result, CssUnitType.Khz);
        break;
      case TokenType.ValueDpi:
        length = new CssLength(result, CssUnitType.Dpi);
        break;
      case TokenType.ValueDpcm:
        length = new CssLength(result, CssUnitType.Dpcm);
        break;
      case TokenType.ValueDppx:
        length = new CssLength(result, CssUnitType.Dppx);
        break;
      case TokenType.ValuePercent:
        length = new CssLength(result, CssUnitType.Percent);
        break;
    }
    if (this.allowUnitless && length == null)
    {
      length = new CssLength(result, CssUnitType.Number);
      return true;
    }
    // Example: a Number token "12" becomes 12 px, while "0em" or "0" becomes a unitless 0; an
    // angle token leaves length null and returns false.
    if (TokenType.Number == value.GetTokenType() || length != null && (double) length.GetValue() == 0.0)
      length = (double) result != 0.0 ? new CssLength(result, CssUnitType.Px) : new CssLength(0.0f, CssUnitType.Number);
    return length != null;
  }

  public override CssLength Parse(ComponentValue2 value)
  {
    CssLength length;
    if (!this.TryParse(value, out length))
      throw new TokenException(value);
    return length;
  }

  private static Regex GetNumberPattern()
  {
    // The pattern is fetched from the registry on first use and then cached in the static field
    // for all instances.
    return ExpressionReader.numberPattern ?? (ExpressionReader.numberPattern = CssTokenRegistry.RegisterHandler(TokenType.Number, CssTokenRegistry.Position.ExactlyStarts));
  }
}
