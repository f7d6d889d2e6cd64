/*
 * Converts CSS display values between three forms: the Display enum, token types read from a
 * CssTokenReader, and keyword text. ToKeyword turns an enum member into a string, TryReadDisplay
 * maps the current token type to a member, and TryParseKeyword maps hyphenated keyword text such
 * as "inline-block" to a member. The three methods override members of the base type and share no
 * state, so they can be called in any order. Each method covers the same twenty-four display
 * values.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DisplayValueParser : sprើ<Display> {
	/// <summary>
	/// Each Display member has its own case returning a string from PdfNamedAction.b; a value
	/// outside these cases, such as an arbitrary integer cast to Display, falls to the default and
	/// throws ArgumentException instead of returning a string.
	/// </summary>
	public override string ToKeyword(Display value) {
		switch (value) {
		case Display.None:
			return PdfNamedAction.b("", 2);
		case Display.Block:
			return PdfNamedAction.b("", 2);
		case Display.Inline:
			return PdfNamedAction.b("", 2);
		case Display.ListItem:
			return PdfNamedAction.b("", 2);
		case Display.RunIn:
			return PdfNamedAction.b("", 2);
		case Display.Compact:
			return PdfNamedAction.b("", 2);
		case Display.Table:
			return PdfNamedAction.b("", 2);
		case Display.InlineTable:
			return PdfNamedAction.b("", 2);
		case Display.TableRowGroup:
			return PdfNamedAction.b("", 2);
		case Display.TableHeaderGroup:
			return PdfNamedAction.b("", 2);
		case Display.TableFooterGroup:
			return PdfNamedAction.b("", 2);
		case Display.TableRow:
			return PdfNamedAction.b("", 2);
		case Display.TableColumnGroup:
			return PdfNamedAction.b("", 2);
		case Display.TableColumn:
			return PdfNamedAction.b("", 2);
		case Display.TableCell:
			return PdfNamedAction.b("", 2);
		case Display.TableCaption:
			return PdfNamedAction.b("", 2);
		case Display.Ruby:
			return PdfNamedAction.b("", 2);
		case Display.RubyBase:
			return PdfNamedAction.b("", 2);
		case Display.RubyText:
			return PdfNamedAction.b("", 2);
		case Display.RubyBaseGroup:
			return PdfNamedAction.b("", 2);
		case Display.RubyTextGroup:
			return PdfNamedAction.b("", 2);
		case Display.Grid:
			return PdfNamedAction.b("", 2);
		case Display.InlineGrid:
			return PdfNamedAction.b("", 2);
		case Display.InlineBlock:
			return PdfNamedAction.b("", 2);
		default:
			throw new ArgumentException(PdfNamedAction.b("", 2));
		}
	}

	/// <summary>
	/// Maps a keyword token to the matching Display member and returns true when the token is one
	/// of the twenty-four display keywords.
	/// </summary>
	public override bool TryReadDisplay(CssTokenReader reader, out Display result) {
		// The choice depends only on the TokenType value returned by reader.ᜅ(), not on any token
		// text, so each display keyword must already arrive as its own dedicated Keyword token
		// type for a match to happen.
		switch (reader.ᜅ()) {
		case TokenType.KeywordNone:
			result = Display.None;
			return true;
		case TokenType.KeywordBlock:
			result = Display.Block;
			return true;
		case TokenType.KeywordInline:
			result = Display.Inline;
			return true;
		case TokenType.KeywordListItem:
			result = Display.ListItem;
			return true;
		case TokenType.KeywordRunIn:
			result = Display.RunIn;
			return true;
		case TokenType.KeywordCompact:
			result = Display.Compact;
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
		case TokenType.KeywordGrid:
			result = Display.Grid;
			return true;
		case TokenType.KeywordInlineGrid:
			result = Display.InlineGrid;
			return true;
		case TokenType.KeywordInlineBlock:
			result = Display.InlineBlock;
			return true;
		// Any other token yields false, but result is still set to Display.Inline because an out
		// parameter must be assigned on every path; callers should check the return value before
		// trusting result.
		default:
			result = Display.Inline;
			return false;
		}
	}

	/// <summary>
	/// Matching ignores case through ToLower, which uses the current culture; for example
	/// "Table-Cell" lowercases to "table-cell", sets value to Display.TableCell and returns true. A
	/// null text throws NullReferenceException at the ToLower call before any case is tried.
	/// </summary>
	public override bool TryParseKeyword(string text, out Display value) {
		switch (text.ToLower())
		{
		case "none":
			value = Display.None;
			return true;
		case "block":
			value = Display.Block;
			return true;
		case "inline":
			value = Display.Inline;
			return true;
		case "list-item":
			value = Display.ListItem;
			return true;
		case "run-in":
			value = Display.RunIn;
			return true;
		case "compact":
			value = Display.Compact;
			return true;
		case "table":
			value = Display.Table;
			return true;
		case "inline-table":
			value = Display.InlineTable;
			return true;
		case "table-row-group":
			value = Display.TableRowGroup;
			return true;
		case "table-header-group":
			value = Display.TableHeaderGroup;
			return true;
		case "table-footer-group":
			value = Display.TableFooterGroup;
			return true;
		case "table-row":
			value = Display.TableRow;
			return true;
		case "table-column-group":
			value = Display.TableColumnGroup;
			return true;
		case "table-column":
			value = Display.TableColumn;
			return true;
		case "table-cell":
			value = Display.TableCell;
			return true;
		case "table-caption":
			value = Display.TableCaption;
			return true;
		case "ruby":
			value = Display.Ruby;
			return true;
		case "ruby-base":
			value = Display.RubyBase;
			return true;
		case "ruby-text":
			value = Display.RubyText;
			return true;
		case "ruby-base-group":
			value = Display.RubyBaseGroup;
			return true;
		case "ruby-text-group":
			value = Display.RubyTextGroup;
			return true;
		case "grid":
			value = Display.Grid;
			return true;
		case "inline-grid":
			value = Display.InlineGrid;
			return true;
		case "inline-block":
			value = Display.InlineBlock;
			return true;
		// Unrecognised text throws ArgumentException rather than returning false, so this method
		// either returns true or throws, and callers must handle the exception for input that is
		// not one of the listed keywords.
		default:
			throw new ArgumentException(PdfNamedAction.b("", 12));
		}
	}
}
