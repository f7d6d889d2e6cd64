/// <summary>
/// Converts between the AlignmentBaseline enumeration and its text form, in both directions. One
/// overload turns an enum value into a string fetched from PdfNamedAction.b. A second reads the
/// token type of a CssNode, and a third matches a lower-cased string through a dictionary built
/// once and cached in KeywordLookup.aozz. All three cover the same twelve members, but they fail
/// differently: the enum-to-text and string overloads throw ArgumentException, while the node
/// overload returns false.
/// </summary>
internal class AlignmentBaselineConverter : EnumParserBase<LanvoDex.General.Paper.Css.Model.AlignmentBaseline> {
    public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.AlignmentBaseline A_0) {
        // dash is the key passed to every PdfNamedAction.b call in this method, including the one
        // that builds the exception message, so each member's text depends only on what b returns
        // for that call.
        int dash = 15;
        string text;
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            case LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline:
                text = LanvoDex.Actions.PdfNamedAction.b("", dash);
                break;
            // A value outside the twelve named members, such as an integer cast to the enum, has
            // no text and raises ArgumentException instead of getting a default.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", dash));
        }
        return text;
    }
    /// <summary>
    /// Maps a parsed CSS node to the enum by the token type that wha() returns; only the twelve
    /// keyword token types listed here are accepted.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssNode A_0, out LanvoDex.General.Paper.Css.Model.AlignmentBaseline A_1) {
        switch (A_0.wha())
        {
            // The cases are not in enum order, but each token maps to the member of the matching
            // name, and every case returns at once, so their order has no effect.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextBeforeEdge:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBeforeEdge:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseScript:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge;
                return true;
            // Any other token type returns false; Baseline is stored only because an out parameter
            // must be assigned, so callers must check the return value before using A_1.
            default:
                A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
                return false;
        }
    }
    /// <summary>
    /// Parses free text: the input is lower-cased with the current culture before lookup, and a
    /// null input throws NullReferenceException inside ToLower before any check is reached.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(string A_0, out LanvoDex.General.Paper.Css.Model.AlignmentBaseline A_1) {
	    int dash = 17;
        string s;
        if ((s = A_0.ToLower()) != null)
        {
            // The dictionary is built on the first call and then shared through the static
            // KeywordLookup.aozz, so later calls from any instance skip the construction.
            if (KeywordLookup.aozz == null)
            {
                // The capacity of 12 matches the twelve entries added below.
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(12);
                // Each key comes from PdfNamedAction.b and is paired with an index from 0 to 11;
                // Add throws ArgumentException if two keys come out equal, and the default
                // comparer is ordinal and case-sensitive, so a key only matches the lowered input
                // if it is lower case itself.
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 5);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 7);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 8);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 9);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 10);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", dash), 11);
                // The shared field is assigned only after all twelve entries are added.
                KeywordLookup.aozz = dictionary;
            }
            int num;
            // A key that is not found leaves num unused and falls through to the throw at the end
            // of the method.
            if (KeywordLookup.aozz.TryGetValue(s, out num))
            {
                // These index numbers must stay in step with the Add calls above: a lowered input
                // equal to the key added with 6 gives num 6, and case 6 stores Central and returns
                // true.
                switch (num)
                {
                    case 0:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline;
                        return true;
                    case 1:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.UseScript;
                        return true;
                    case 2:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.BeforeEdge;
                        return true;
                    case 3:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextBeforeEdge;
                        return true;
                    case 4:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.AfterEdge;
                        return true;
                    case 5:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.TextAfterEdge;
                        return true;
                    case 6:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Central;
                        return true;
                    case 7:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Middle;
                        return true;
                    case 8:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Ideographic;
                        return true;
                    case 9:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Alphabetic;
                        return true;
                    case 10:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Hanging;
                        return true;
                    case 11:
                        A_1 = LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Mathematical;
                        return true;
                }
            }
        }
	    // Unlike the node overload, this method never returns false; an unknown string always ends
	    // here with ArgumentException.
	    throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", dash));
    }
}
