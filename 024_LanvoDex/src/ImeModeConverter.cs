/// <summary>
/// Converts ImeMode values to and from text: Format maps a value to a string, TryParse maps a
/// lowercased string back, and TryParseTokens maps the type of the next token read from a
/// TokenReader. All three methods handle the five members Auto, Normal, Active, Inactive and
/// Disabled, with strings taken from PdfNamedAction.b at index 0 for formatting and 16 for parsing.
/// </summary>
internal class ImeModeConverter : CssEnumConverter<LanvoDex.General.Paper.Css.Model.ImeMode>
{
  public override string Format(LanvoDex.General.Paper.Css.Model.ImeMode value)
  {
    LanvoDex.General.Paper.Css.Model.ImeMode imeMode = value;
    // A value other than the five handled members reaches the ArgumentException after the switch.
    switch (imeMode)
    {
      case LanvoDex.General.Paper.Css.Model.ImeMode.Auto:
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
      case LanvoDex.General.Paper.Css.Model.ImeMode.Normal:
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
      case LanvoDex.General.Paper.Css.Model.ImeMode.Active:
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
      case LanvoDex.General.Paper.Css.Model.ImeMode.Inactive:
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
      case LanvoDex.General.Paper.Css.Model.ImeMode.Disabled:
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
    }
    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
  }
  
  public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.ImeMode result)
  {
    // ToLower makes the comparisons ignore case; a null text throws here, before any comparison
    // runs.
    string str = text.ToLower();
    // The comparisons run in a fixed order, and the first string that is equal decides the result.
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 16))
    {
      result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
      return true;
    }
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 16))
    {
      result = LanvoDex.General.Paper.Css.Model.ImeMode.Normal;
      return true;
    }
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 16))
    {
      result = LanvoDex.General.Paper.Css.Model.ImeMode.Active;
      return true;
    }
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 16))
    {
      result = LanvoDex.General.Paper.Css.Model.ImeMode.Inactive;
      return true;
    }
    if (str == LanvoDex.Actions.PdfNamedAction.b("", 16))
    {
      result = LanvoDex.General.Paper.Css.Model.ImeMode.Disabled;
      return true;
    }
    // Text that matches none of the five raises ArgumentException, so this method returns true or
    // throws and never returns false.
    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
  }
  
  public override bool TryParseTokens(TokenReader reader, out LanvoDex.General.Paper.Css.Model.ImeMode result)
  {
    LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.NextTokenType();
    // Each keyword token type maps to the ImeMode member of the same name.
    switch (tokenType)
    {
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
        result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
        result = LanvoDex.General.Paper.Css.Model.ImeMode.Normal;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordActive:
        result = LanvoDex.General.Paper.Css.Model.ImeMode.Active;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInactive:
        result = LanvoDex.General.Paper.Css.Model.ImeMode.Inactive;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisabled:
        result = LanvoDex.General.Paper.Css.Model.ImeMode.Disabled;
        return true;
    }
    // Any other token type returns false with result set to Auto, so the out parameter is assigned
    // on every path.
    result = LanvoDex.General.Paper.Css.Model.ImeMode.Auto;
    return false;
  }
}
