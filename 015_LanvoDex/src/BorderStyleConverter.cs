/// <summary>
/// Converts the ten BorderStyle members to and from text and parser tokens. Format returns a string
/// from PdfNamedAction.b for each member and throws ArgumentException for any other value. On its
/// first call, the string TryParse fills the shared static SymbolTables.NameIndex133 with ten
/// helper strings keyed to indices 0 to 9, and later calls reuse that table. It looks up the
/// lowercased input and switches the found index to a member in alphabetical order of member names,
/// 0 giving Dashed through 9 giving Solid; a miss throws ArgumentException rather than returning
/// false. The Token overload maps the ten keyword kinds and otherwise sets None and returns false.
/// </summary>
internal class BorderStyleConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.BorderStyle> {
    public override string Format(LanvoDex.General.Paper.Css.Model.BorderStyle A_0) {
        switch (A_0) {
        case LanvoDex.General.Paper.Css.Model.BorderStyle.None:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Hidden:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Dotted:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Dashed:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Solid:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Double:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Groove:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Ridge:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Inset:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        case LanvoDex.General.Paper.Css.Model.BorderStyle.Outset:
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }
    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.BorderStyle A_1) {
        string a;
        if ((a = A_0.ToLower()) != null) {
            int b;
            if (SymbolTables.NameIndex133 == null) {
                System.Collections.Generic.Dictionary<string, int> c = new System.Collections.Generic.Dictionary<string, int>(10);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 0);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 1);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 2);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 3);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 4);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 5);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 6);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 7);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 8);
                c.Add(LanvoDex.Actions.PdfNamedAction.b("", 10), 9);
                SymbolTables.NameIndex133 = c;
            }
            if (SymbolTables.NameIndex133.TryGetValue(a, out b)) {
                switch (b) {
                case 0:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Dashed;
                    return true;
                case 1:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Dotted;
                    return true;
                case 2:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Double;
                    return true;
                case 3:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Groove;
                    return true;
                case 4:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Hidden;
                    return true;
                case 5:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Inset;
                    return true;
                case 6:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.None;
                    return true;
                case 7:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Outset;
                    return true;
                case 8:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Ridge;
                    return true;
                case 9:
                    A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Solid;
                    return true;
                }
            }
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }
    public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.BorderStyle A_1) {
        LanvoDex.General.Paper.Css.Parser.TokenType a = A_0.Kind;
        switch (a) {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.None;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Hidden;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Dotted;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Dashed;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Solid;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Double;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGroove:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Groove;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRidge:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Ridge;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInset:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Inset;
            return true;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOutset:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.Outset;
            return true;
        default:
            A_1 = LanvoDex.General.Paper.Css.Model.BorderStyle.None;
            return false;
        }
    }
}
