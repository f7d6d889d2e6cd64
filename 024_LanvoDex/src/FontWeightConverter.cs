/// <summary>
/// Converts FontWeight values to and from text: Format maps a value to a string, TryParse maps a
/// lowercased string back, and TryParseTokens maps the type of the next token from a TokenReader.
/// All three handle the members Normal, Bold, Bolder and Lighter, and every string comes from
/// PdfNamedAction.b, called with index 9 when formatting and 17 when parsing.
/// </summary>
internal class FontWeightConverter : CssEnumConverter<LanvoDex.General.Paper.Css.Model.FontWeight>
{
  public override string Format(LanvoDex.General.Paper.Css.Model.FontWeight value)
  {
    LanvoDex.General.Paper.Css.Model.FontWeight fontWeight = value;
    // A value other than the four handled members falls through the switch to the
    // ArgumentException below.
    switch (fontWeight)
    {
      case LanvoDex.General.Paper.Css.Model.FontWeight.Normal:
        return LanvoDex.Actions.PdfNamedAction.b("", 9);
      case LanvoDex.General.Paper.Css.Model.FontWeight.Bold:
        return LanvoDex.Actions.PdfNamedAction.b("", 9);
      case LanvoDex.General.Paper.Css.Model.FontWeight.Bolder:
        return LanvoDex.Actions.PdfNamedAction.b("", 9);
      case LanvoDex.General.Paper.Css.Model.FontWeight.Lighter:
        return LanvoDex.Actions.PdfNamedAction.b("", 9);
    }
    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9));
  }

  public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.FontWeight result)
  {
    // Lowercasing makes the comparisons below ignore case; text must not be null, since ToLower is
    // called on it directly.
    string str = text.ToLower();
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 17))
    {
      result = LanvoDex.General.Paper.Css.Model.FontWeight.Bold;
      return true;
    }
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 17))
    {
      result = LanvoDex.General.Paper.Css.Model.FontWeight.Bolder;
      return true;
    }
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 17))
    {
      result = LanvoDex.General.Paper.Css.Model.FontWeight.Lighter;
      return true;
    }
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 17))
    {
      result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
      return true;
    }
    // A string that matches none of the four raises ArgumentException, so this method returns true
    // or throws and never returns false.
    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17));
  }

  public override bool TryParseTokens(TokenReader reader, out LanvoDex.General.Paper.Css.Model.FontWeight result)
  {
    LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.NextTokenType();
    if (tokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
    {
      result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
      return true;
    }
    switch (tokenType)
    {
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBold:
        result = LanvoDex.General.Paper.Css.Model.FontWeight.Bold;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBolder:
        result = LanvoDex.General.Paper.Css.Model.FontWeight.Bolder;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLighter:
        result = LanvoDex.General.Paper.Css.Model.FontWeight.Lighter;
        return true;
    }
    // Any other token type yields false, with result set to Normal so the out parameter is
    // assigned on every path.
    result = LanvoDex.General.Paper.Css.Model.FontWeight.Normal;
    return false;
  }
}
