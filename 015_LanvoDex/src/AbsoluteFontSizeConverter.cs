/// <summary>
/// Converts the AbsoluteFontSize enum to and from text for the CSS model, through three overrides
/// of ValueParser2. Format maps each of the eight sizes to a string from PdfNamedAction.b and
/// throws for any other value. TryParse(Token) maps a keyword token kind straight to its size.
/// TryParse(string) lowercases the text and looks it up in a shared name table. The token overload
/// signals failure with false, but the string overload throws, so callers parsing raw text must
/// expect an exception rather than a false result.
/// </summary>
internal class AbsoluteFontSizeConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.AbsoluteFontSize>
{
    /// <summary>
    /// Each named case returns its own b("", 3) call. An enum value outside the eight cases, such
    /// as a cast integer, falls through the switch to the exception below.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.AbsoluteFontSize value)
    {
        switch (value)
        {
        case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XSmall:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Small:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Medium:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Large:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XLarge:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXLarge:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXXLarge:
            return LanvoDex.Actions.PdfNamedAction.b("", 3);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// Matches only on token.Kind, so the token's text is never read here. The eight keyword kinds
    /// map one-to-one onto the enum members, in the same order.
    /// </summary>
    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.AbsoluteFontSize result)
    {
        switch (token.Kind)
        {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXXSmall:
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXSmall:
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XSmall;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmall:
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Small;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Medium;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLarge:
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Large;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXLarge:
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XLarge;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXXLarge:
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXLarge;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXXXLarge:
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXXLarge;
            return true;
        }

        // The out parameter must be assigned on every path, so a failed match still sets XXSmall;
        // callers should use result only when true is returned.
        result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall;
        return false;
    }

    /// <summary>
    /// Text is matched case-insensitively by lowering it with the current culture first. A null
    /// text throws NullReferenceException from ToLower before any lookup.
    /// </summary>
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AbsoluteFontSize result)
    {
        // The lookup table lives in SymbolTables and is built by the first call that finds it
        // null, then reused by later calls. Each key maps to an index from 0 to 7, and the
        // capacity of 8 matches that.
        if (SymbolTables.NameIndex98 == null)
            SymbolTables.NameIndex98 = new System.Collections.Generic.Dictionary<string, int>(8)
            {
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 15),
                    0
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 15),
                    1
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 15),
                    2
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 15),
                    3
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 15),
                    4
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 15),
                    5
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 15),
                    6
                },
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 15),
                    7
                },
            };
        string lower;
        if ((lower = text.ToLower()) != null)
        {
            int index = default;
            // A string missing from the table skips the switch and reaches the throw, as does any
            // index outside 0 to 7.
            if (SymbolTables.NameIndex98.TryGetValue(lower, out index))
            {
                // The index follows the enum order: a key stored with 3 yields Medium, and one
                // stored with 7 yields XXXLarge.
                switch (index)
                {
                case 0:
                    result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall;
                    return true;
                case 1:
                    result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XSmall;
                    return true;
                case 2:
                    result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Small;
                    return true;
                case 3:
                    result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Medium;
                    return true;
                case 4:
                    result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Large;
                    return true;
                case 5:
                    result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XLarge;
                    return true;
                case 6:
                    result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXLarge;
                    return true;
                case 7:
                    result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXXLarge;
                    return true;
                }
            }
        }

        // Unknown text ends here with ArgumentException rather than a false return, unlike the
        // token overload above.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }
}
