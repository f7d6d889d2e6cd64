/*
 * Converts CSS display values between the Display enum and their text forms in three ways. Format
 * turns an enum value into its hyphenated keyword. One TryParse maps a lexer token kind to the
 * enum, and the other maps a raw string through a name-to-index table and then an index switch.
 * The string table is built on the first string parse and kept in SymbolTables for later calls.
 * All three cover the same 24 display values, so adding a value means extending each switch and
 * the table together.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DisplayConverter : ValueParser2<Display>
{
    /// <summary>
    /// Each case returns the keyword a stylesheet uses, e.g. Display.TableHeaderGroup gives
    /// "table-header-group". Every string here is also a key in the string table below, so
    /// formatting a value and then parsing it gives back the same value.
    /// </summary>
    public override string Format(Display value)
    {
        switch (value)
        {
            case Display.Inline:
                return "inline";
            case Display.Block:
                return "block";
            case Display.ListItem:
                return "list-item";
            case Display.InlineBlock:
                return "inline-block";
            case Display.RunIn:
                return "run-in";
            case Display.Compact:
                return "compact";
            case Display.Table:
                return "table";
            case Display.InlineTable:
                return "inline-table";
            case Display.TableRowGroup:
                return "table-row-group";
            case Display.TableHeaderGroup:
                return "table-header-group";
            case Display.TableFooterGroup:
                return "table-footer-group";
            case Display.TableRow:
                return "table-row";
            case Display.TableColumnGroup:
                return "table-column-group";
            case Display.TableColumn:
                return "table-column";
            case Display.TableCell:
                return "table-cell";
            case Display.TableCaption:
                return "table-caption";
            case Display.Ruby:
                return "ruby";
            case Display.RubyBase:
                return "ruby-base";
            case Display.RubyText:
                return "ruby-text";
            case Display.RubyBaseGroup:
                return "ruby-base-group";
            case Display.RubyTextGroup:
                return "ruby-text-group";
            case Display.None:
                return "none";
            case Display.Grid:
                return "grid";
            case Display.InlineGrid:
                return "inline-grid";
        }
        // Reached only by a value outside the 24 named cases, such as an integer cast to Display.
        throw new ArgumentException("");
    }

    /// <summary>
    /// Only the token kind is read, not its text, so the lexer must already have classified the
    /// keyword.
    /// </summary>
    public override bool TryParse(Token token, out Display result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordInline:
                result = Display.Inline;
                return true;
            case TokenType.KeywordBlock:
                result = Display.Block;
                return true;
            case TokenType.KeywordListItem:
                result = Display.ListItem;
                return true;
            case TokenType.KeywordInlineBlock:
                result = Display.InlineBlock;
                return true;
            case TokenType.KeywordTable:
                result = Display.Table;
                return true;
            case TokenType.KeywordInlineTable:
                result = Display.InlineTable;
                return true;
            case TokenType.KeywordTableRowGroup:
                result = Display.TableRowGroup;
                return true;
            case TokenType.KeywordTableHeaderGroup:
                result = Display.TableHeaderGroup;
                return true;
            case TokenType.KeywordTableFooterGroup:
                result = Display.TableFooterGroup;
                return true;
            case TokenType.KeywordTableRow:
                result = Display.TableRow;
                return true;
            case TokenType.KeywordTableColumnGroup:
                result = Display.TableColumnGroup;
                return true;
            case TokenType.KeywordTableColumn:
                result = Display.TableColumn;
                return true;
            case TokenType.KeywordTableCell:
                result = Display.TableCell;
                return true;
            case TokenType.KeywordTableCaption:
                result = Display.TableCaption;
                return true;
            case TokenType.KeywordRuby:
                result = Display.Ruby;
                return true;
            case TokenType.KeywordRubyBase:
                result = Display.RubyBase;
                return true;
            case TokenType.KeywordRubyText:
                result = Display.RubyText;
                return true;
            case TokenType.KeywordRubyBaseGroup:
                result = Display.RubyBaseGroup;
                return true;
            case TokenType.KeywordRubyTextGroup:
                result = Display.RubyTextGroup;
                return true;
            case TokenType.KeywordNone:
                result = Display.None;
                return true;
            case TokenType.KeywordGrid:
                result = Display.Grid;
                return true;
            case TokenType.KeywordInlineGrid:
                result = Display.InlineGrid;
                return true;
            case TokenType.KeywordRunIn:
                result = Display.RunIn;
                return true;
            case TokenType.KeywordCompact:
                result = Display.Compact;
                return true;
            default:
                break;
        }

        // For any other token kind the out value is set to Display.Inline only to fill the out
        // parameter; callers must check the false return before using it.
        result = Display.Inline;
        return false;
    }

    /// <summary>
    /// Lowercasing first makes the match case-insensitive, so "Inline-Block" and "inline-block"
    /// both yield Display.InlineBlock; a null value throws NullReferenceException at ToLower.
    /// </summary>
    public override bool TryParse(string value, out Display result)
    {
        int temp;
        string lower = value.ToLower();

        // The table is created once and stored in a static field shared by every instance, so
        // later calls go straight to the lookup.
        if (SymbolTables.NameIndex119 == null)
        {
            // Capacity 24 equals the number of entries added, so the dictionary does not resize
            // while being filled; each Add must use a new key or it throws ArgumentException.
            var dict = new Dictionary<string, int>(24);
            dict.Add("inline", 0);
            dict.Add("block", 1);
            dict.Add("list-item", 2);
            dict.Add("inline-block", 3);
            dict.Add("table", 6);
            dict.Add("inline-table", 7);
            dict.Add("table-row-group", 8);
            dict.Add("table-header-group", 9);
            dict.Add("table-footer-group", 10);
            dict.Add("table-row", 11);
            dict.Add("table-column-group", 12);
            dict.Add("table-column", 13);
            dict.Add("table-cell", 14);
            dict.Add("table-caption", 15);
            dict.Add("ruby", 16);
            dict.Add("ruby-base", 17);
            dict.Add("ruby-text", 18);
            dict.Add("ruby-base-group", 19);
            dict.Add("ruby-text-group", 20);
            // Index numbers do not follow insertion order: "none" maps to 23, "grid" and
            // "inline-grid" take 21 and 22, and "run-in" and "compact" take 4 and 5. Only the
            // pairing with the switch below matters.
            dict.Add("none", 23);
            dict.Add("grid", 21);
            dict.Add("inline-grid", 22);
            dict.Add("run-in", 4);
            dict.Add("compact", 5);
            SymbolTables.NameIndex119 = dict;
        }

        // The lookup has two steps: the name gives an index, and the switch turns the index into
        // the enum. For example, "table-row" gives 11, and case 11 sets Display.TableRow.
        if (SymbolTables.NameIndex119.TryGetValue(lower, out temp))
        {
            // Every index the table can hold, 0 through 23, has a case here, so a name found in
            // the table always returns true.
            switch (temp)
            {
                case 0:
                    result = Display.Inline;
                    return true;
                case 1:
                    result = Display.Block;
                    return true;
                case 2:
                    result = Display.ListItem;
                    return true;
                case 3:
                    result = Display.InlineBlock;
                    return true;
                case 4:
                    result = Display.RunIn;
                    return true;
                case 5:
                    result = Display.Compact;
                    return true;
                case 6:
                    result = Display.Table;
                    return true;
                case 7:
                    result = Display.InlineTable;
                    return true;
                case 8:
                    result = Display.TableRowGroup;
                    return true;
                case 9:
                    result = Display.TableHeaderGroup;
                    return true;
                case 10:
                    result = Display.TableFooterGroup;
                    return true;
                case 11:
                    result = Display.TableRow;
                    return true;
                case 12:
                    result = Display.TableColumnGroup;
                    return true;
                case 13:
                    result = Display.TableColumn;
                    return true;
                case 14:
                    result = Display.TableCell;
                    return true;
                case 15:
                    result = Display.TableCaption;
                    return true;
                case 16:
                    result = Display.Ruby;
                    return true;
                case 17:
                    result = Display.RubyBase;
                    return true;
                case 18:
                    result = Display.RubyText;
                    return true;
                case 19:
                    result = Display.RubyBaseGroup;
                    return true;
                case 20:
                    result = Display.RubyTextGroup;
                    return true;
                case 21:
                    result = Display.Grid;
                    return true;
                case 22:
                    result = Display.InlineGrid;
                    return true;
                case 23:
                    result = Display.None;
                    return true;
            }
        }

        throw new ArgumentException("");
    }
}
