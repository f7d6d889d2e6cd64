/// <summary>
/// Converts the Display enumeration between text, parser tokens and enum values. Format maps each
/// listed Display value to a string obtained from PdfNamedAction.b. TryReadToken maps the reader's
/// current token type to a Display value. TryParse lowercases a string and looks it up in a static
/// table that is built lazily. The table in keywords is shared by all instances and is filled on
/// the first TryParse call. Format and TryParse throw ArgumentException for input they do not
/// recognise, while TryReadToken signals it by returning false.
/// </summary>
internal class DisplayConverter : KeywordConverter<LanvoDex.General.Paper.Css.Model.Display>
{
    /// <summary>
    /// Lookup from lowercased keyword text to Display. It is null until the first TryParse call
    /// fills it, and then it is reused for the life of the process by every instance, because the
    /// field is static.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, LanvoDex.General.Paper.Css.Model.Display> keywords;

    /// <summary>
    /// Returns the text for a Display value by calling PdfNamedAction.b. Every call in this method
    /// uses the same key, including the one that builds the default case's exception message, so
    /// changing key here changes every string it returns.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.Display value)
    {
        int key = 14;
        // Each Display member listed here returns its own string. A value with no case, such as an
        // integer cast to Display that matches no member below, reaches the default and throws
        // ArgumentException instead of returning a fallback string.
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.Display.Inline:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.Block:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.ListItem:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.InlineBlock:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.RunIn:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.Compact:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.Table:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.InlineTable:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.TableRowGroup:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.TableHeaderGroup:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.TableFooterGroup:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.TableRow:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.TableColumnGroup:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.TableColumn:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.TableCell:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.TableCaption:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.Ruby:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.RubyBase:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.RubyText:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.RubyBaseGroup:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.RubyTextGroup:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.None:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.Grid:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            case LanvoDex.General.Paper.Css.Model.Display.InlineGrid:
                return LanvoDex.Actions.PdfNamedAction.b("", key);
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    /// <summary>
    /// Maps the reader's current token type to a Display value. It returns true for each of the 24
    /// keyword token types handled here, and false for any other type.
    /// </summary>
    public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.Display result)
    {
        // Example: a current token of KeywordTableCell sets result to TableCell and returns true.
        // The case order differs from Format's, but that does not affect the result, because each
        // token type matches exactly one case.
        switch (reader.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInline:
                result = LanvoDex.General.Paper.Css.Model.Display.Inline;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlock:
                result = LanvoDex.General.Paper.Css.Model.Display.Block;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordListItem:
                result = LanvoDex.General.Paper.Css.Model.Display.ListItem;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineBlock:
                result = LanvoDex.General.Paper.Css.Model.Display.InlineBlock;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTable:
                result = LanvoDex.General.Paper.Css.Model.Display.Table;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineTable:
                result = LanvoDex.General.Paper.Css.Model.Display.InlineTable;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTableRowGroup:
                result = LanvoDex.General.Paper.Css.Model.Display.TableRowGroup;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTableHeaderGroup:
                result = LanvoDex.General.Paper.Css.Model.Display.TableHeaderGroup;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTableFooterGroup:
                result = LanvoDex.General.Paper.Css.Model.Display.TableFooterGroup;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTableRow:
                result = LanvoDex.General.Paper.Css.Model.Display.TableRow;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTableColumnGroup:
                result = LanvoDex.General.Paper.Css.Model.Display.TableColumnGroup;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTableColumn:
                result = LanvoDex.General.Paper.Css.Model.Display.TableColumn;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTableCell:
                result = LanvoDex.General.Paper.Css.Model.Display.TableCell;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTableCaption:
                result = LanvoDex.General.Paper.Css.Model.Display.TableCaption;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                result = LanvoDex.General.Paper.Css.Model.Display.None;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRunIn:
                result = LanvoDex.General.Paper.Css.Model.Display.RunIn;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRuby:
                result = LanvoDex.General.Paper.Css.Model.Display.Ruby;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRubyBase:
                result = LanvoDex.General.Paper.Css.Model.Display.RubyBase;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRubyText:
                result = LanvoDex.General.Paper.Css.Model.Display.RubyText;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRubyBaseGroup:
                result = LanvoDex.General.Paper.Css.Model.Display.RubyBaseGroup;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRubyTextGroup:
                result = LanvoDex.General.Paper.Css.Model.Display.RubyTextGroup;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCompact:
                result = LanvoDex.General.Paper.Css.Model.Display.Compact;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGrid:
                result = LanvoDex.General.Paper.Css.Model.Display.Grid;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineGrid:
                result = LanvoDex.General.Paper.Css.Model.Display.InlineGrid;
                return true;
            // Any other token type sets result to Inline only because an out parameter must be
            // assigned before returning. Callers must test the return value, since Inline here
            // does not mean an inline keyword was read.
            default:
                result = LanvoDex.General.Paper.Css.Model.Display.Inline;
                return false;
        }
    }

    /// <summary>
    /// Parses a display keyword from a string by lowercasing it and looking it up in keywords. It
    /// returns true on a match and throws ArgumentException otherwise, so it never returns false. A
    /// null value fails at ToLower with NullReferenceException before any lookup happens.
    /// </summary>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Display result)
    {
        // This key differs from the 14 used in Format. Every string built in this method uses it,
        // both the table keys and the error message.
        int key = 4;
        // ToLower uses the current culture. An input that differs from a stored key only in letter
        // case maps to the same Display, provided the stored keys are themselves lowercase.
        string text = value.ToLower();
        // The table is built on the first call only and is reused afterwards. The field is
        // assigned only after all entries are added, so the thread that builds it never sees a
        // partly filled table through keywords.
        if (keywords == null)
        {
            // The capacity of 24 equals the number of entries added below, so filling the map
            // needs no resize. Adding a keyword means raising this number too if that should stay
            // true.
            System.Collections.Generic.Dictionary<string, LanvoDex.General.Paper.Css.Model.Display> map = new System.Collections.Generic.Dictionary<string, LanvoDex.General.Paper.Css.Model.Display>(24);
            // Dictionary.Add throws ArgumentException on a duplicate key, so each string returned
            // by PdfNamedAction.b in these calls must be distinct. If one is not, the first
            // TryParse call throws before keywords is assigned, keywords stays null, and the next
            // call tries to build the table again.
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.Inline);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.Block);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.ListItem);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.InlineBlock);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.RunIn);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.Compact);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.Table);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.InlineTable);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.TableRowGroup);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.TableHeaderGroup);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.TableFooterGroup);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.TableRow);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.TableColumnGroup);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.TableColumn);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.TableCell);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.TableCaption);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.Ruby);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.RubyBase);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.RubyText);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.RubyBaseGroup);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.RubyTextGroup);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.Grid);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.InlineGrid);
            map.Add(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.General.Paper.Css.Model.Display.None);
            keywords = map;
        }
        // A miss leaves result at default(Display), as TryGetValue sets it, but the throw below
        // means no caller ever receives that value.
        if (!keywords.TryGetValue(text, out result))
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        return true;
    }

    public DisplayConverter()
    {
    }
}
