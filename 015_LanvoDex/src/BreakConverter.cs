/// <summary>
/// Converts Break values to and from CSS text. Format yields the text for each of nine members, and
/// the token TryParse maps keyword token kinds directly. The string TryParse looks up the lowered
/// text in a dictionary held in the static field SymbolTables.apdd, which it builds on its first
/// call and reuses afterwards. That static table is the only state the class touches, and it is
/// shared across instances. Only the token reader reports rejection with false; the other two
/// methods throw ArgumentException.
/// </summary>
internal class BreakConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.Break> {
    public override string Format(LanvoDex.General.Paper.Css.Model.Break value) {
        switch (value) {
            // Any value other than the nine named members, such as an integer cast to Break,
            // leaves the switch and reaches the exception.
            case LanvoDex.General.Paper.Css.Model.Break.Left: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.Break.Right: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.Break.Column: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.Break.Auto: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.Break.Always: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.Break.Avoid: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.Break.Page: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.Break.AvoidColumn: return LanvoDex.Actions.PdfNamedAction.b("", 1);
            case LanvoDex.General.Paper.Css.Model.Break.AvoidPage: return LanvoDex.Actions.PdfNamedAction.b("", 1);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Break result) {
        // ToLower uses the current culture, so the lookup below uses the lowercase form of the
        // input as its key.
        string text = value.ToLower();
        if (text != null) {
            // The table is created only while the field is still null. Later calls, from this or
            // any other instance, skip the construction and use the same nine entries.
            if (SymbolTables.apdd == null) {
                // The initial capacity of 9 matches the entry count, so filling the dictionary
                // needs no resize. Each entry's value is its position, 0 through 8, and that
                // number is what the switch below maps.
                SymbolTables.apdd = new System.Collections.Generic.Dictionary<string, int>(9) {
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 0 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 1 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 2 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 3 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 4 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 5 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 6 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 7 },
                    { LanvoDex.Actions.PdfNamedAction.b("", 10), 8 }
                };
            }
            int index;
            // The index separates the string keys from the enum. For example, the entry at
            // position 7 gives index 7, which the switch turns into AvoidPage. Reordering the
            // table entries therefore changes the mapping unless the cases move with them.
            if (SymbolTables.apdd.TryGetValue(text, out index)) {
                switch (index) {
                    case 0: {
                        result = LanvoDex.General.Paper.Css.Model.Break.Auto;
                        return true;
                    }
                    case 1: {
                        result = LanvoDex.General.Paper.Css.Model.Break.Always;
                        return true;
                    }
                    case 2: {
                        result = LanvoDex.General.Paper.Css.Model.Break.Avoid;
                        return true;
                    }
                    case 3: {
                        result = LanvoDex.General.Paper.Css.Model.Break.Left;
                        return true;
                    }
                    case 4: {
                        result = LanvoDex.General.Paper.Css.Model.Break.Right;
                        return true;
                    }
                    case 5: {
                        result = LanvoDex.General.Paper.Css.Model.Break.Page;
                        return true;
                    }
                    case 6: {
                        result = LanvoDex.General.Paper.Css.Model.Break.Column;
                        return true;
                    }
                    case 7: {
                        result = LanvoDex.General.Paper.Css.Model.Break.AvoidPage;
                        return true;
                    }
                    case 8: {
                        result = LanvoDex.General.Paper.Css.Model.Break.AvoidColumn;
                        return true;
                    }
                }
            }
        }
        // Reached when the text has no entry in the table; this overload never returns false.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
    }
    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.Break result) {
        // Nine token kinds map straight to the member of the same name, without the table used by
        // the string overload.
        switch (token.Kind) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft: {
                result = LanvoDex.General.Paper.Css.Model.Break.Left;
                return true;
            }
            // KeywordCenter is a recognized kind, but it is explicitly rejected with false, the
            // same outcome as the default case. Auto only fills the out parameter.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter: {
                result = LanvoDex.General.Paper.Css.Model.Break.Auto;
                return false;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight: {
                result = LanvoDex.General.Paper.Css.Model.Break.Right;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPage: {
                result = LanvoDex.General.Paper.Css.Model.Break.Page;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoidPage: {
                result = LanvoDex.General.Paper.Css.Model.Break.AvoidPage;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoidColumn: {
                result = LanvoDex.General.Paper.Css.Model.Break.AvoidColumn;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlways: {
                result = LanvoDex.General.Paper.Css.Model.Break.Always;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumn: {
                result = LanvoDex.General.Paper.Css.Model.Break.Column;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoid: {
                result = LanvoDex.General.Paper.Css.Model.Break.Avoid;
                return true;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto: {
                result = LanvoDex.General.Paper.Css.Model.Break.Auto;
                return true;
            }
            // Every other token kind also returns false, with Auto as a placeholder result.
            default: {
                result = LanvoDex.General.Paper.Css.Model.Break.Auto;
                return false;
            }
        }
    }
}
