/// <summary>
/// Converts the AlignItems enum to and from CSS text. Format turns each of the five values into a
/// string from PdfNamedAction.DecodeString. The string TryParse goes the other way by lowercasing
/// its input and testing it against decoded strings one branch at a time. The token TryParse
/// ignores text and maps the reader's current keyword token type straight to an enum value. No
/// state is kept between calls, so the methods can be used in any order.
/// </summary>
internal class AlignItemsConverter : CssEnumConverter<LanvoDex.General.Paper.Css.Model.AlignItems>
  {
    /// <summary>
    /// Each named value has its own case. A value outside the five, such as an integer cast to the
    /// enum, falls to the default and throws.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.AlignItems value)
    {
      switch (value)
      {
        case LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 0);
        case LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 0);
        case LanvoDex.General.Paper.Css.Model.AlignItems.Center:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 0);
        case LanvoDex.General.Paper.Css.Model.AlignItems.Baseline:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 0);
        case LanvoDex.General.Paper.Css.Model.AlignItems.Stretch:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 0);
        default:
          throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 0));
      }
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AlignItems result)
    {
      string str;
      // ToLower makes the match case-insensitive and uses the current culture. A null text throws
      // NullReferenceException here, before any comparison.
      if ((str = text.ToLower()) != null)
      {
        // Branches are tested top to bottom with ordinal string equality, so the first decoded
        // string equal to the input decides the result.
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 11))
        {
          result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 11))
        {
          result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 11))
        {
          result = LanvoDex.General.Paper.Css.Model.AlignItems.Center;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 11))
        {
          result = LanvoDex.General.Paper.Css.Model.AlignItems.Baseline;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 11))
        {
          result = LanvoDex.General.Paper.Css.Model.AlignItems.Stretch;
          return true;
        }
      }
      // Reached only when no branch matched. This overload reports unknown text by throwing
      // ArgumentException, so it either returns true or throws.
      throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11));
    }

    public override bool TryParse(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.AlignItems result)
    {
      switch (reader.CurrentTokenType())
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexStart:
          result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFlexEnd:
          result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexEnd;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
          result = LanvoDex.General.Paper.Css.Model.AlignItems.Center;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
          result = LanvoDex.General.Paper.Css.Model.AlignItems.Baseline;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
          result = LanvoDex.General.Paper.Css.Model.AlignItems.Stretch;
          return true;
        // Any other token type sets result to FlexStart only because the out parameter must be
        // assigned, and returns false so the caller knows no keyword was read.
        default:
          result = LanvoDex.General.Paper.Css.Model.AlignItems.FlexStart;
          return false;
      }
    }
  }
