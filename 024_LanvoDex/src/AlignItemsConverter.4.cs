/// <summary>
/// Converts the AlignItems enum to and from CSS text and parser tokens. ConvertToString maps each
/// of the five members to a string from PdfNamedAction.b under key 8, and any other value raises
/// ArgumentException. The string overload of TryParse lowercases its input and compares it with
/// strings from PdfNamedAction.b under key 1, one member at a time. The token overload switches on
/// the token's type instead. Only the token overload reports failure through its return value; the
/// string overload throws.
/// </summary>
internal class AlignItemsConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.AlignItems> {
  public override string ConvertToString(LanvoDex.General.Paper.Css.Model.AlignItems value) 
  {
    // One key serves every branch and the exception message alike.
    int key = 8;
    switch (value)
    {
      case LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart:
        return LanvoDex.Actions.PdfNamedAction.b("", key);
      case LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd:
        return LanvoDex.Actions.PdfNamedAction.b("", key);
      case LanvoDex.General.Paper.Css.Model.AlignItems.Center:
        return LanvoDex.Actions.PdfNamedAction.b("", key);
      case LanvoDex.General.Paper.Css.Model.AlignItems.Baseline:
        return LanvoDex.Actions.PdfNamedAction.b("", key);
      case LanvoDex.General.Paper.Css.Model.AlignItems.Stretch:
        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }
    // Reached only for a value outside the five named members, for example an arbitrary integer
    // cast to AlignItems.
    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
  }

  public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.AlignItems result) 
  {
    int key = 1;
    // Lowercasing makes the match case-insensitive. A null value fails here with
    // NullReferenceException before any comparison.
    string text = value.ToLower();
    // Checks run in the order FlexStart, FlexEnd, Center, Baseline, Stretch, and the first equal
    // string wins.
    if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
    {
      result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
      return true;
    }
    if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
    {
      result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd;
      return true;
    }
    if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
    {
      result = LanvoDex.General.Paper.Css.Model.AlignItems.Center;
      return true;
    }
    if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
    {
      result = LanvoDex.General.Paper.Css.Model.AlignItems.Baseline;
      return true;
    }
    if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
    {
      result = LanvoDex.General.Paper.Css.Model.AlignItems.Stretch;
      return true;
    }
    // No match does not return false: the method throws, so callers relying on the usual Try
    // pattern must catch ArgumentException.
    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
  }

  public override bool TryParse(CssToken token, out LanvoDex.General.Paper.Css.Model.AlignItems result) 
  {
    // Switches on the value of zcw against TokenType keyword cases, so the token text itself is
    // never examined here.
    switch (token.zcw())
    {
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexStart:
        result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexEnd:
        result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
        result = LanvoDex.General.Paper.Css.Model.AlignItems.Baseline;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
        result = LanvoDex.General.Paper.Css.Model.AlignItems.Center;
        return true;
      case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
        result = LanvoDex.General.Paper.Css.Model.AlignItems.Stretch;
        return true;
    }
    // Any other token type gives false. The out parameter still needs a value, and FlexStart fills
    // it.
    result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
    return false;
  }
}
