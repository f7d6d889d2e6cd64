/// <summary>
/// Converts AnimationFillMode values to and from CSS text. Format maps each of the four values to a
/// DecodeString result. The token TryParse maps the reader's current keyword token type, and the
/// string TryParse lowercases its input and compares it with decoded strings. None of the methods
/// keep state.
/// </summary>
internal class AnimationFillModeConverter : CssEnumConverter<LanvoDex.General.Paper.Css.Model.AnimationFillMode>
  {
    public override string Format(LanvoDex.General.Paper.Css.Model.AnimationFillMode value)
    {
      switch (value)
      {
        case LanvoDex.General.Paper.Css.Model.AnimationFillMode.None:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 7);
        case LanvoDex.General.Paper.Css.Model.AnimationFillMode.Forwards:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 7);
        case LanvoDex.General.Paper.Css.Model.AnimationFillMode.Backwards:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 7);
        case LanvoDex.General.Paper.Css.Model.AnimationFillMode.Both:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 7);
        default:
          // Only the four named values have cases, so any other value throws ArgumentException.
          throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7));
      }
    }

    public override bool TryParse(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.AnimationFillMode result)
    {
      switch (reader.CurrentTokenType())
      {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.None;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.Forwards;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.Backwards;
          return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.Both;
          return true;
        // Unrecognised token types report false, with result set to None only to satisfy the out
        // parameter. Callers should check the return value before using result.
        default:
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.None;
          return false;
      }
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AnimationFillMode result)
    {
      string str;
      // Lowercasing uses the current culture, and a null text throws NullReferenceException from
      // ToLower.
      if ((str = text.ToLower()) != null)
      {
        // Comparisons run in the order None, Forwards, Backwards, Both, and the first equal string
        // wins.
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5))
        {
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.None;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5))
        {
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.Forwards;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5))
        {
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.Backwards;
          return true;
        }
        if (str == LanvoDex.Actions.PdfNamedAction.DecodeString("", 5))
        {
          result = LanvoDex.General.Paper.Css.Model.AnimationFillMode.Both;
          return true;
        }
      }
      // Text matching none of the four strings throws ArgumentException rather than returning
      // false.
      throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5));
    }
  }
