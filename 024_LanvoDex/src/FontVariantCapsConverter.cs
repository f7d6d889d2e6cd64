/// <summary>
/// Converts between FontVariantCaps enum values and CSS keyword text for the base
/// CssKeywordConverter, covering seven members from Normal to Unicase. ToCssString returns the
/// string from PdfNamedAction.b for each member. The string TryParse lowercases its input and looks
/// it up in a seven-entry dictionary held in KeywordTable.FontVariantCapsKeywords, which is built
/// on first use. A switch then turns the dictionary's integer values back into members. The
/// TokenReader overload instead switches on the current token type and returns false for an unknown
/// token.
/// </summary>
internal class FontVariantCapsConverter : CssKeywordConverter<LanvoDex.General.Paper.Css.Model.FontVariantCaps>
{
    /// <summary>
    /// Any value outside the seven named members reaches default and throws ArgumentException.
    /// </summary>
    public override string ToCssString(LanvoDex.General.Paper.Css.Model.FontVariantCaps A_0)
    {
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal:
                return LanvoDex.Actions.PdfNamedAction.b("", 2);

            case LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps:
                return LanvoDex.Actions.PdfNamedAction.b("", 2);

            case LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps:
                return LanvoDex.Actions.PdfNamedAction.b("", 2);

            case LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps:
                return LanvoDex.Actions.PdfNamedAction.b("", 2);

            case LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps:
                return LanvoDex.Actions.PdfNamedAction.b("", 2);

            case LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps:
                return LanvoDex.Actions.PdfNamedAction.b("", 2);

            case LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase:
                return LanvoDex.Actions.PdfNamedAction.b("", 2);

            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.FontVariantCaps A_1)
    {
        // A null A_0 throws here. The lowercase form becomes the dictionary key, and the
        // dictionary's default comparer matches it only against an exactly equal string.
        string key = A_0.ToLower();

        // The table is built only while the shared field is still null, so later calls reuse it.
        if (KeywordTable.FontVariantCapsKeywords == null)
        {
            // Capacity 7 matches the seven entries. The collection initializer calls Add, which
            // throws ArgumentException if two keys are equal. The values 0 to 6 are the positions
            // the switch below turns into members.
            KeywordTable.FontVariantCapsKeywords = new System.Collections.Generic.Dictionary<string, int>(7)
            {
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 19), 6 },
            };
        }

        // A lookup miss skips the switch entirely. For example, a key stored with 3 yields
        // PetiteCaps.
        if (KeywordTable.FontVariantCapsKeywords.TryGetValue(key, out int index))
        {
            // Every value stored in the table has a case here. An index without a case would fall
            // out of the switch to the throw below.
            switch (index)
            {
                case 0:
                    A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
                    return true;

                case 1:
                    A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps;
                    return true;

                case 2:
                    A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps;
                    return true;

                case 3:
                    A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps;
                    return true;

                case 4:
                    A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps;
                    return true;

                case 5:
                    A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps;
                    return true;

                case 6:
                    A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase;
                    return true;
            }
        }

        // This line is reached for any key not in the table, so this overload returns true
        // whenever it returns at all.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    public override bool TryParse(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.FontVariantCaps A_1)
    {
        switch (A_0.CurrentTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSmallCaps:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.SmallCaps;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllSmallCaps:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllSmallCaps;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPetiteCaps:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.PetiteCaps;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAllPetiteCaps:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.AllPetiteCaps;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTitlingCaps:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.TitlingCaps;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnicase:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Unicase;
                return true;

            // Normal is assigned only to satisfy the out-parameter rule. The false result tells
            // the caller that the current token is none of the seven keywords.
            default:
                A_1 = LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal;
                return false;
        }
    }
}
