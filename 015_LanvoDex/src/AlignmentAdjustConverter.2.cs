/// <summary>
/// Converts between the twelve alignment-adjust values handled here and their text or parser-token
/// forms. FormatValue turns a member into a string from PdfNamedAction.b. TryReadToken maps a
/// keyword token type to the member of the same name. TryParse lowercases the text and looks it up
/// in a dictionary that is built on the first call and then shared through the static field
/// CharacterMaps.trv. Its integer values are positions that a second switch turns into members.
/// Unhandled input makes FormatValue and TryParse throw ArgumentException, while TryReadToken
/// returns false.
/// </summary>
internal class AlignmentAdjustConverter : sprᴊ<LanvoDex.General.Paper.Css.Model.AlignmentAdjust>
{
    /// <summary>
    /// Each case returns the text that PdfNamedAction.b yields for its member. A value outside the
    /// twelve listed cases, such as an integer cast to the enum, skips the switch and reaches the
    /// throw at the end.
    /// </summary>
    public override string FormatValue(LanvoDex.General.Paper.Css.Model.AlignmentAdjust value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Baseline: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Hanging: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.BeforeEdge: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextBeforeEdge: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Middle: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Central: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Mathematical: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.AfterEdge: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextAfterEdge: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Ideographic: return LanvoDex.Actions.PdfNamedAction.b("", 2);
            case LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Alphabetic: return LanvoDex.Actions.PdfNamedAction.b("", 2);
        }

        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// Switches on the token type returned by reader.ᜅ(), and each keyword token type gives the
    /// member of the same name. Any other token type falls through to the failure path below.
    /// </summary>
    public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.AlignmentAdjust result)
    {
        switch (reader.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Baseline;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Hanging;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBeforeEdge:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.BeforeEdge;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextBeforeEdge:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextBeforeEdge;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Middle;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Central;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Mathematical;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.AfterEdge;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextAfterEdge;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Ideographic;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
                result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Alphabetic;
                return true;
        }

        // The out parameter must be assigned on every path, so a non-matching token still leaves
        // result set to Auto. Callers have to check the false return and not read Auto as a match.
        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto;

        return false;
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.AlignmentAdjust result)
    {
        string key;
        int i;

        // Lowercasing with the current culture normalizes the text before the lookup. A null text
        // throws NullReferenceException at the ToLower call before any lookup happens.
        if ((key = text.ToLower()) != null)
        {
            // Because the table lives in a static field, the first call builds it and every later
            // call reuses it without adding the keys again.
            if (CharacterMaps.trv == null)
            {
                // The capacity of 12 matches the twelve entries added below. Dictionary.Add throws
                // ArgumentException if two of the keys are equal.
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(12);

                // The integer paired with each key is a position, not the enum value, and the
                // switch below turns it into a member. The order differs from FormatValue:
                // position 4 gives Central and position 5 gives Middle. Adding a key needs a
                // matching case below.
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 5);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 7);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 8);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 9);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 10);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 11);

                CharacterMaps.trv = dictionary;
            }

            // Example: for a key stored with 10, TryGetValue sets i to 10 and the switch returns
            // Hanging. A key that is missing from the table skips the switch and reaches the throw
            // below.
            if (CharacterMaps.trv.TryGetValue(key, out i))
            {
                switch (i)
                {
                    case 0:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Auto;
                        return true;
                    case 1:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Baseline;
                        return true;
                    case 2:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.BeforeEdge;
                        return true;
                    case 3:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextBeforeEdge;
                        return true;
                    case 4:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Central;
                        return true;
                    case 5:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Middle;
                        return true;
                    case 6:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.AfterEdge;
                        return true;
                    case 7:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.TextAfterEdge;
                        return true;
                    case 8:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Ideographic;
                        return true;
                    case 9:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Alphabetic;
                        return true;
                    case 10:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Hanging;
                        return true;
                    case 11:
                        result = LanvoDex.General.Paper.Css.Model.AlignmentAdjust.Mathematical;
                        return true;
                }
            }
        }

        // Reached for any text whose lowercased form is not a key in the table. This method
        // therefore never returns false: failure always surfaces as an ArgumentException built
        // from PdfNamedAction.b.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }
}
