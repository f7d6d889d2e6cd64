/*
 * Converts TextHeight members to and from their text names and CSS keyword tokens. GetName maps
 * each of the four members to a string from PdfNamedAction.b and throws ArgumentException for
 * anything else. The string TryParse lower-cases the input and compares it against strings from
 * the same source. The token TryParse switches on the token type alone.
 */
using System;

internal class TextHeightConverter : EnumConverter<LanvoDex.General.Paper.Css.Model.TextHeight>
{
  public override string GetName(
    LanvoDex.General.Paper.Css.Model.TextHeight A_0)
  {
    // Any value outside the four named members, such as an integer cast to TextHeight, reaches
    // default and throws.
    switch (A_0)
    {
      case LanvoDex.General.Paper.Css.Model.TextHeight.Auto:
        return LanvoDex.Actions.PdfNamedAction.b("", 14);
      case LanvoDex.General.Paper.Css.Model.TextHeight.FontSize:
        return LanvoDex.Actions.PdfNamedAction.b("", 14);
      case LanvoDex.General.Paper.Css.Model.TextHeight.TextSize:
        return LanvoDex.Actions.PdfNamedAction.b("", 14);
      case LanvoDex.General.Paper.Css.Model.TextHeight.MaxSize:
        return LanvoDex.Actions.PdfNamedAction.b("", 14);
      default:
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }
  }

  public override bool TryParse(
    string A_0,
    out LanvoDex.General.Paper.Css.Model.TextHeight A_1)
  {
    string text;
    // Lower-casing first makes the comparisons below ignore the input's casing.
    if ((text = A_0.ToLower()) != null)
    {
      // Checks run in order, and the first matching string decides the member.
      if (text == LanvoDex.Actions.PdfNamedAction.b("", 4))
      {
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.Auto;
        return true;
      }
      if (text == LanvoDex.Actions.PdfNamedAction.b("", 4))
      {
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.FontSize;
        return true;
      }
      if (text == LanvoDex.Actions.PdfNamedAction.b("", 4))
      {
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.TextSize;
        return true;
      }
      if (text == LanvoDex.Actions.PdfNamedAction.b("", 4))
      {
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.MaxSize;
        return true;
      }
    }
    // Input that matches none of the strings throws here, so this overload either returns true or
    // throws.
    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4));
  }

  public override bool TryParse(
    CssToken A_0,
    out LanvoDex.General.Paper.Css.Model.TextHeight A_1)
  {
    // No string handling is needed here: each keyword token type maps directly to one member.
    switch (A_0.Type)
    {
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.Auto;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFontSize:
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.FontSize;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextSize:
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.TextSize;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxSize:
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.MaxSize;
        return true;
      // Any other token type returns false with A_1 set to Auto, because an out parameter must be
      // assigned before the method returns.
      default:
        A_1 = LanvoDex.General.Paper.Css.Model.TextHeight.Auto;
        return false;
    }
  }
}
