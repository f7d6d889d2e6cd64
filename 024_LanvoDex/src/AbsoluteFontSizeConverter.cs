/// <summary>
/// Converts the AbsoluteFontSize enum to and from CSS text for its eight sizes, XXSmall through
/// XXXLarge. ToCssString maps an enum value to a string produced by PdfNamedAction.b. TryParseToken
/// maps a keyword token from the reader to a size. TryParse maps raw text through a string-to-index
/// dictionary that is built on the first call, stored in KeywordTable.ᬅ and reused by later calls.
/// None of the three members calls another, so each can be changed on its own.
/// </summary>
internal class AbsoluteFontSizeConverter : LanvoDex.General.Paper.Css.sprឿ<LanvoDex.General.Paper.Css.Model.AbsoluteFontSize>
{
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.AbsoluteFontSize value)
    {
        // Every branch passes this same seed to PdfNamedAction.b, so the case chosen by the switch
        // is the only thing that decides which call's result is returned.
        int seed = 4;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);

            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XSmall:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);

            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Small:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);

            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Medium:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);

            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Large:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);

            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XLarge:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);

            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXLarge:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);

            case LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXXLarge:
                return LanvoDex.Actions.PdfNamedAction.b("", seed);
        }
        // Reached only when value matches none of the eight cases, for example an out-of-range
        // number cast to AbsoluteFontSize.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", seed));
    }

    public override bool TryParseToken(LanvoDex.General.Paper.Css.TokenReader reader, out LanvoDex.General.Paper.Css.Model.AbsoluteFontSize result)
    {
        // The token is fetched once here and that single value is compared against every keyword
        // below.
        LanvoDex.General.Paper.Css.Parser.TokenType token = reader.ᜅ();
        // Medium is tested ahead of the switch, but the outcome is the same as if it were one more
        // case, since each keyword token maps to exactly one size.
        if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium)
        {
            result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.Medium;
            return true;
        }
        switch (token)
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
        // C# requires an out parameter to be assigned, so an unrecognised token leaves XXSmall
        // here, and callers must check the false return before using result.
        result = LanvoDex.General.Paper.Css.Model.AbsoluteFontSize.XXSmall;
        return false;
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.AbsoluteFontSize result)
    {
        int seed = 17;
        // Lower-casing means inputs that differ only in letter case reach the same dictionary key;
        // ToLower without an argument uses the current culture's casing rules.
        string text = value.ToLower();
        if (text != null)
        {
            // The dictionary is built only while the stored reference is null, so later calls skip
            // the eight Add calls and go straight to the lookup.
            if (LanvoDex.General.Paper.Css.KeywordTable.ᬅ == null)
            {
                // Capacity 8 matches the eight keys added below, and each key's index from 0 to 7
                // follows the declaration order the switch turns back into a size.
                System.Collections.Generic.Dictionary<string, int> f = new System.Collections.Generic.Dictionary<string, int>(8);
                f.Add(LanvoDex.Actions.PdfNamedAction.b("", seed), 0);
                f.Add(LanvoDex.Actions.PdfNamedAction.b("", seed), 1);
                f.Add(LanvoDex.Actions.PdfNamedAction.b("", seed), 2);
                f.Add(LanvoDex.Actions.PdfNamedAction.b("", seed), 3);
                f.Add(LanvoDex.Actions.PdfNamedAction.b("", seed), 4);
                f.Add(LanvoDex.Actions.PdfNamedAction.b("", seed), 5);
                f.Add(LanvoDex.Actions.PdfNamedAction.b("", seed), 6);
                f.Add(LanvoDex.Actions.PdfNamedAction.b("", seed), 7);
                LanvoDex.General.Paper.Css.KeywordTable.ᬅ = f;
            }
            int index;
            // A hit yields an index that the switch converts, for example 3 selects Medium and 7
            // selects XXXLarge, while a miss skips the switch entirely.
            if (LanvoDex.General.Paper.Css.KeywordTable.ᬅ.TryGetValue(text, out index))
            {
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
        // Text with no matching key, or a key whose index falls outside 0 to 7, ends here with an
        // ArgumentException instead of a false return.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", seed));
    }
}
