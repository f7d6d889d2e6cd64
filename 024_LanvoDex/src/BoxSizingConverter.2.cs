/// <summary>
/// Converts BoxSizing values to and from CSS text with the same three methods as the other
/// converters. Format returns a DecodeString result for each value. The string TryParse compares
/// lowercased input against decoded strings, and the token TryParse maps keyword token types.
/// </summary>
internal class BoxSizingConverter : CssEnumConverter<LanvoDex.General.Paper.Css.Model.BoxSizing>
  {
    public override string Format(LanvoDex.General.Paper.Css.Model.BoxSizing value)
    {
      switch (value)
      {
        case LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 14);
        case LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 14);
        case LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 14);
        default:
          // Values other than ContentBox, PaddingBox and BorderBox throw ArgumentException.
          throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
      }
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.BoxSizing result)
    {
      string str;
      // Matching is case-insensitive through current-culture ToLower. A null text throws
      // NullReferenceException.
      if ((str = text.ToLower()) != null)
      {
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 14))
        {
          result = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 14))
        {
          result = LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 14))
        {
          result = LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox;
          return true;
        }
      }
      // If none of the three strings matches, this throws ArgumentException, so this overload
      // returns true or throws.
      throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
    }

    public override bool TryParse(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.BoxSizing result)
    {
      switch (reader.CurrentTokenType())
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContentBox:
          result = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPaddingBox:
          result = LanvoDex.General.Paper.Css.Model.BoxSizing.PaddingBox;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBorderBox:
          result = LanvoDex.General.Paper.Css.Model.BoxSizing.BorderBox;
          return true;
        // Any other token gives false, with result set to ContentBox as a placeholder for the out
        // parameter.
        default:
          result = LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox;
          return false;
      }
    }
  }
