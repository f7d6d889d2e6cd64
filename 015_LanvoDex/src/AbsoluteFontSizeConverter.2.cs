/// <summary>
/// Provides functionality to read AbsoluteFontSize enumeration values from a string or from a CSS token stream.
/// </summary>
internal class AbsoluteFontSizeConverter : KeywordConverter<LanvoDex.General.Paper.Css.Model.AbsoluteFontSize>
{
    /// <summary>
    /// Returns the string representation of a AbsoluteFontSize enumeration value.
    /// </summary>
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.AbsoluteFontSize value)
    {
        // Each of the eight members maps to its CSS keyword text, matching the strings in the
        // TryParse keyword table, so adding a member needs a case here, in TryParseToken and in
        // that table.
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall:
                return "xx-small";
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XSmall:
                return "x-small";
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Small:
                return "small";
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Medium:
                return "medium";
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Large:
                return "large";
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XLarge:
                return "x-large";
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXLarge:
                return "xx-large";
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXXLarge:
                return "xxx-large";
            default:
                // Any value outside the eight named members, such as an integer cast to the enum,
                // ends here; the literal "{0}" stays in the message because the string is passed
                // as is.
                throw new System.ArgumentException("Error converting value {0} to string.");
        }
    }

    /// <summary>
    /// Initializes a AbsoluteFontSize value from a Css token. If the token cannot be converted into a AbsoluteFontSize value
    /// then the return value is False and the parameter value returns the TypeDefault value for the AbsoluteFontSize type.
    /// </summary>
    public override bool TryParseToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.AbsoluteFontSize value)
    {
        // Only the token type reported by the reader is checked; this method never looks at the
        // token text, so the text's case or spelling plays no part here.
        switch (reader.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXXSmall:
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXSmall:
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XSmall;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmall:
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Small;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Medium;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLarge:
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Large;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXLarge:
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XLarge;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXXLarge:
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXLarge;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXXXLarge:
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXXLarge;
                return true;
            // Any other token type returns false rather than throwing, which lets a caller try
            // another converter on the same token.
            default:
                // XXSmall is only a placeholder here, but it is also the real result for
                // KeywordXXSmall, so callers must check the returned bool and not the value.
                value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall;
                return false;
        }
    }

    /// <summary>
    /// Converts the input string into a AbsoluteFontSize value using a shared keyword table.
    /// An ArgumentException is thrown if the string is not a recognized keyword.
    /// </summary>
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AbsoluteFontSize value)
    {
        int idx;

        // The keyword table is built on the first call and stored in the shared
        // CharacterMaps.FontSizeKeywords, so every later call skips this block and reuses it.
        if (CharacterMaps.FontSizeKeywords == null)
        {
            // Capacity 8 fits the eight keywords, and the indices 0 to 7 given here must match the
            // cases in the switch below, or a keyword would map to the wrong member.
            System.Collections.Generic.Dictionary<string, int> fontName = new System.Collections.Generic.Dictionary<string, int>(8);
            fontName.Add("xx-small", 0);
            fontName.Add("x-small", 1);
            fontName.Add("small", 2);
            fontName.Add("medium", 3);
            fontName.Add("large", 4);
            fontName.Add("x-large", 5);
            fontName.Add("xx-large", 6);
            fontName.Add("xxx-large", 7);
            CharacterMaps.FontSizeKeywords = fontName;
        }

        // Lowercasing makes the lookup case-insensitive: "X-Large" becomes "x-large", finds index
        // 5 and gives XLarge; a null text throws NullReferenceException at this call.
        string s = text.ToLower();

        if (CharacterMaps.FontSizeKeywords.TryGetValue(s, out idx))
        {
            // The dictionary gives an index, not the enum itself, so this switch turns it into the
            // member, for example 7 into XXXLarge.
            switch (idx)
            {
                case 0: value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall; return true;
                case 1: value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XSmall; return true;
                case 2: value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Small; return true;
                case 3: value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Medium; return true;
                case 4: value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Large; return true;
                case 5: value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XLarge; return true;
                case 6: value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXLarge; return true;
                case 7: value = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXXLarge; return true;
            }
        }

        // Unknown text throws instead of returning false, so every path of this method either
        // returns true or throws; callers must catch ArgumentException to handle bad input.
        throw new System.ArgumentException("Unrecognized keyword: {0}");
    }
}
