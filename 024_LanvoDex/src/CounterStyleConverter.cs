/// <summary>
/// Converts CounterStyle.CounterStyleType values to and from text. Format maps each of the seven
/// values to a DecodeString result. The string TryParse looks up the lowercased input in a keyword
/// dictionary. It builds that dictionary on first use and keeps it in the static
/// CssKeywordTable.CounterStyleTypeIndex, so later calls reuse it. Parsing from a token reader is
/// not supported.
/// </summary>
internal class CounterStyleConverter : CssEnumConverter<CounterStyle.CounterStyleType>
  {
    public override string Format(CounterStyle.CounterStyleType value)
    {
      switch (value)
      {
        case CounterStyle.CounterStyleType.Repeating:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 11);
        case CounterStyle.CounterStyleType.NonRepeating:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 11);
        case CounterStyle.CounterStyleType.Numeric:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 11);
        case CounterStyle.CounterStyleType.Symbolic:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 11);
        case CounterStyle.CounterStyleType.Alphabetic:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 11);
        case CounterStyle.CounterStyleType.Additive:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 11);
        case CounterStyle.CounterStyleType.Override:
          return LanvoDex.Actions.PdfNamedAction.DecodeString("", 11);
        default:
          // Any value outside the seven named ones throws ArgumentException.
          throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11));
      }
    }

    /// <summary>
    /// Always throws NotSupportedException, so this type can only be parsed from a string.
    /// </summary>
    public override bool TryParse(CssTokenReader reader, out CounterStyle.CounterStyleType result)
    {
      throw new System.NotSupportedException();
    }

    public override bool TryParse(string text, out CounterStyle.CounterStyleType result)
    {
      string index;
      // A null text throws NullReferenceException from ToLower before the table is touched.
      if ((index = text.ToLower()) != null)
      {
        int num;
        // The table is built only while the static field is null. After that, every call reuses
        // the same instance.
        if (CssKeywordTable.CounterStyleTypeIndex == null)
        {
          // The capacity of 7 matches the seven entries, each key paired with an index from 0 to
          // 6. If two decoded keys were equal, the initializer's Add would throw
          // ArgumentException.
          System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7)
          {
            {
              LanvoDex.Actions.PdfNamedAction.DecodeString("", 4),
              0
            },
            {
              LanvoDex.Actions.PdfNamedAction.DecodeString("", 4),
              1
            },
            {
              LanvoDex.Actions.PdfNamedAction.DecodeString("", 4),
              2
            },
            {
              LanvoDex.Actions.PdfNamedAction.DecodeString("", 4),
              3
            },
            {
              LanvoDex.Actions.PdfNamedAction.DecodeString("", 4),
              4
            },
            {
              LanvoDex.Actions.PdfNamedAction.DecodeString("", 4),
              5
            },
            {
              LanvoDex.Actions.PdfNamedAction.DecodeString("", 4),
              6
            }
          };
          CssKeywordTable.CounterStyleTypeIndex = dictionary;
        }
        if (CssKeywordTable.CounterStyleTypeIndex.TryGetValue(index, out num))
        {
          // The indices follow the enum names alphabetically: 0 Additive, 1 Alphabetic, 2
          // NonRepeating, 3 Numeric, 4 Override, 5 Repeating, 6 Symbolic. Changing an index in the
          // dictionary means changing its case here too.
          switch (num)
          {
            case 0:
              result = CounterStyle.CounterStyleType.Additive;
              return true;
            case 1:
              result = CounterStyle.CounterStyleType.Alphabetic;
              return true;
            case 2:
              result = CounterStyle.CounterStyleType.NonRepeating;
              return true;
            case 3:
              result = CounterStyle.CounterStyleType.Numeric;
              return true;
            case 4:
              result = CounterStyle.CounterStyleType.Override;
              return true;
            case 5:
              result = CounterStyle.CounterStyleType.Repeating;
              return true;
            case 6:
              result = CounterStyle.CounterStyleType.Symbolic;
              return true;
          }
        }
      }
      // Reached when the lowercased text is not a dictionary key. Unknown text throws
      // ArgumentException instead of returning false.
      throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
    }
  }
