// plainest working form: the original per-tag data is in no folder; ids are ContentType2's.
/// <summary>
/// The HTML element table the markup readers use (Tokenizer: Table[tag], IsInSet; WordMarkupConverter/TokenStreamReader:
/// Nodes[tag]). One MarkupNode per tag id (a byte): its name, spacing, content kind and the structure rules the Tokenizer
/// keeps the element stack by. Only the fields the callers read; every tag id without its own entry gets the generic
/// (unknown-tag) entry: inline, normal content, no structure rules.
/// Tag ids are not ContentType2 numbers: the readers switch on tag-id literals of another numbering (WordMarkupConverter:
/// "Id 8 is the link tag, as HandleAttributes shows by reading its href", where ContentType2.A is 78 and 78 is "the list
/// type that gets numbering"), and LexerTables.RuleEntries - the per-tag formatting rules TokenStreamReader indexes by tag
/// id, 120 slots - holds the data of that numbering: a container kind (MetaContainerType), a formatting code and the
/// attributes (as ContentType2 names) per tag id. A named ContentType2 tag takes the id whose entry and callers fit it:
/// A 8 (HyperLink, href), Font 42 (face/size/color; 16 is the other such entry, before it), Img 58 (Image, src/width/height;
/// 57 is the other Image entry, before it), Hr 53 (HorizontalLine), Li 65 (ListItem), Ol 78 (List with start), Ul 112 and
/// Dir 35 (the other List entries), Table 100, Tr 109 (TableRow), Td 103 (TableCell; 106 the other, after it), Style 97 (the
/// style element TokenStreamReader parses on close), Pre 84 (block, same code as 115), Body 22 (the Tokenizer's host
/// element; bgcolor), Head 52 (the root the Tokenizer opens before it), Br 23 (line break on open in TokenStreamReader,
/// WordMarkupConverter's break group with 80 = Option), and by their formatting codes B 14 (bold; 96 the other, after it),
/// I 55 (italic), U 111 (underline; 60 the other, before it), Strike 95 (strike-through; 89 and 33 before it), Sub 98, Sup 99,
/// Span 94 (no code), Div 36 and Blockquote 21 (blocks, Blockquote with its own code). The entries run in the alphabetical
/// order of the tag names (Image 57 before Img 58, Sub 98 before Sup 99, the headings 46..51 together, Td 103 before Th
/// 106 before Tr 109), which places where two entries are alike and the three tags with no entry of their own: Col 29
/// (between the monospace 28 and 31, the comment both readers skip), Html 54 (between Hr 53 and I 55), Meta 71 (after the
/// List 70, before 73 = no-wrap). No number is new. Id 1 is the root (the Tokenizer's stack bottom), 7 the unknown tag (ids
/// up to 7 are not elements to the readers). Grammar.TagIdOf is the one place the mapping is made.
/// Assumed: the placements taken from the alphabetical order (Col 29, Html 54, Meta 71, and the
/// choice between two alike entries: Img 58 not 57, Td 103 not 106, B 14 not 96, U 111 not 60, Strike 95 not 89/33, Font 42
/// not 16) are inferred, not read from any table; tags with no ContentType2 name (p, title, script, h1..h6, ...) have no
/// entry and come as the unknown tag 7.
/// </summary>
internal static class Grammar
{
	internal const byte RootTag = 1;
	internal const byte UnknownTag = 7;

	/// <summary>What a tag boundary does to the space owed by the text before it.</summary>
	internal enum CharKind : byte
	{
		/// <summary>The owed space is dropped.</summary>
		None = 0,
		/// <summary>The owed space stays owed across the tag.</summary>
		Inline = 1,
		/// <summary>The owed space is written at the tag.</summary>
		Space = 2,
		/// <summary>A block boundary: no space on either side.</summary>
		Block = 3
	}

	/// <summary>Whether an implied container is opened before the element (Tokenizer.PrepareOpen).</summary>
	internal enum CountKind : byte
	{
		Never = 0,
		Always = 1,
		Conditional = 2
	}

	/// <summary>How text inside the element is handled: flowed, passed on raw; other modes drop it.</summary>
	internal enum ModeKind : byte
	{
		Flow = 0,
		Raw = 1,
		Drop = 2
	}

	/// <summary>Tag sets (IsInSet).</summary>
	internal enum Priority : byte
	{
		None = 0,
		/// <summary>The root: the outermost scope boundary.</summary>
		Scope,
		/// <summary>Li (auto-closed by a new list item).</summary>
		ListItem,
		/// <summary>Ol/Ul and the root: a list item's scope.</summary>
		ListScope,
		/// <summary>Td.</summary>
		Cell,
		/// <summary>Tr and Td.</summary>
		RowAndCell,
		/// <summary>Tr, Table and the root: a cell's scope.</summary>
		RowScope,
		/// <summary>Table and the root: a row's scope.</summary>
		TableScope,
		Count
	}

	internal enum ShapeKind : byte
	{
		None = 0,
		Barrier = 1,
		Container = 2
	}

	/// <summary>The parse frame an element opens (None: no frame of its own).</summary>
	internal enum StateKind : byte
	{
		None = 0,
		Normal = 1,
		Preformatted = 2,
		Foreign = 3,
		Literal = 4,
		Restricted = 5
	}

	internal enum ValueKind : byte
	{
		Normal = 0,
		Empty = 1,
		Formatting = 2
	}

	/// <summary>The spacing of an element's two tags: before/after the start tag, before/after the end tag.</summary>
	internal struct Resolution
	{
		private readonly CharKind openBefore;
		private readonly CharKind openAfter;
		private readonly CharKind closeBefore;
		private readonly CharKind closeAfter;

		internal static readonly Resolution Default = new Resolution(CharKind.Inline, CharKind.Inline, CharKind.Inline, CharKind.Inline);
		internal static readonly Resolution Preformatted = new Resolution(CharKind.Inline, CharKind.Inline, CharKind.Inline, CharKind.Inline);
		internal static readonly Resolution Block = new Resolution(CharKind.Block, CharKind.Block, CharKind.Block, CharKind.Block);

		internal Resolution(CharKind openBefore, CharKind openAfter, CharKind closeBefore, CharKind closeAfter)
		{
			this.openBefore = openBefore;
			this.openAfter = openAfter;
			this.closeBefore = closeBefore;
			this.closeAfter = closeAfter;
		}

		internal CharKind OpenBefore()
		{
			return openBefore;
		}

		internal CharKind OpenAfter()
		{
			return openAfter;
		}

		internal CharKind CloseBefore()
		{
			return closeBefore;
		}

		internal CharKind CloseAfter()
		{
			return closeAfter;
		}
	}

	internal sealed class MarkupNode
	{
		internal byte Id;
		internal byte TagId;
		internal ContentType2 NameId;
		internal bool IsBlock;
		internal ValueKind ContentKind;
		internal Resolution Resolution = Resolution.Default;
		internal ShapeKind Shape;
		internal byte ContainerTag;
		internal StateKind State;
		internal ModeKind Mode;
		internal Priority EscapeSet;
		internal Priority RawSet;
		internal Priority IgnoredEndSet;
		internal Priority AutoCloseSet;
		internal Priority ExcludingContainer;
		internal Priority ScopeBoundary;
		internal Priority CloseSet;
		internal Priority CloseBoundary;
		internal byte CloseTarget;
		internal CountKind ContainerRule;
		internal Priority RequiredContainer;
		internal byte DefaultContainer;
		/// <summary>The element takes a list style (TokenStreamReader moves style code 25 to 18 for the others; the named twin
		/// HtmlRtfConverter reads AllowsListStyle at that step): the list elements.</summary>
		internal bool AllowsListStyle;

		internal Resolution Spacing
		{
			get { return Resolution; }
		}
	}

	internal static readonly MarkupNode[] Table;
	private static readonly bool[,] sets;

	internal static MarkupNode[] Nodes
	{
		get { return Table; }
	}

	static Grammar()
	{
		Table = new MarkupNode[256];
		for (int i = 0; i < Table.Length; i++)
		{
			Table[i] = new MarkupNode();
			Table[i].Id = (byte)i;
			Table[i].TagId = (byte)i;
			Table[i].NameId = NameTable.Unknown;
		}
		sets = new bool[(int)Priority.Count, 256];
		Mark(Priority.Scope, RootTag);
		foreach (ContentType2 name in (ContentType2[])System.Enum.GetValues(typeof(ContentType2)))
		{
			byte tag = TagIdOf(name);
			if (tag != UnknownTag)
			{
				Table[tag].NameId = name;
			}
		}
		// Void elements (HTML: no content, no end tag).
		foreach (ContentType2 name in new ContentType2[] { ContentType2.Br, ContentType2.Hr, ContentType2.Img, ContentType2.Col, ContentType2.Meta })
		{
			Node(name).ContentKind = ValueKind.Empty;
		}
		// Formatting elements.
		foreach (ContentType2 name in new ContentType2[] { ContentType2.A, ContentType2.B, ContentType2.I, ContentType2.U, ContentType2.Font, ContentType2.Strike })
		{
			Node(name).ContentKind = ValueKind.Formatting;
		}
		// Block elements: a line of their own, no space carried across their tags.
		foreach (ContentType2 name in new ContentType2[] { ContentType2.Html, ContentType2.Head, ContentType2.Body, ContentType2.Div, ContentType2.Blockquote,
			ContentType2.Br, ContentType2.Hr, ContentType2.Ol, ContentType2.Ul, ContentType2.Dir, ContentType2.Li, ContentType2.Pre, ContentType2.Table, ContentType2.Tr, ContentType2.Td })
		{
			Node(name).IsBlock = true;
			Node(name).Resolution = Resolution.Block;
		}
		// Lists: a new item closes the open one of the same list.
		Mark(Priority.ListItem, TagIdOf(ContentType2.Li));
		Mark(Priority.ListScope, RootTag, TagIdOf(ContentType2.Ol), TagIdOf(ContentType2.Ul), TagIdOf(ContentType2.Dir));
		foreach (ContentType2 name in new ContentType2[] { ContentType2.Ol, ContentType2.Ul, ContentType2.Dir, ContentType2.Li })
		{
			Node(name).AllowsListStyle = true;
		}
		MarkupNode li = Node(ContentType2.Li);
		li.AutoCloseSet = Priority.ListItem;
		li.ScopeBoundary = Priority.ListScope;
		li.CloseBoundary = Priority.ListScope;
		// Tables: a new cell closes the open cell, a new row the open row and cell; ends stop at the table.
		Mark(Priority.Cell, TagIdOf(ContentType2.Td));
		Mark(Priority.RowAndCell, TagIdOf(ContentType2.Tr), TagIdOf(ContentType2.Td));
		Mark(Priority.RowScope, RootTag, TagIdOf(ContentType2.Tr), TagIdOf(ContentType2.Table));
		Mark(Priority.TableScope, RootTag, TagIdOf(ContentType2.Table));
		MarkupNode td = Node(ContentType2.Td);
		td.AutoCloseSet = Priority.Cell;
		td.ScopeBoundary = Priority.RowScope;
		td.CloseBoundary = Priority.RowScope;
		MarkupNode tr = Node(ContentType2.Tr);
		tr.AutoCloseSet = Priority.RowAndCell;
		tr.ScopeBoundary = Priority.TableScope;
		tr.CloseBoundary = Priority.TableScope;
		Node(ContentType2.Table).CloseBoundary = Priority.Scope;
		// Preformatted text keeps its whitespace (passed on as it is, tags inside still handled); a style sheet's text too.
		MarkupNode pre = Node(ContentType2.Pre);
		pre.State = StateKind.Preformatted;
		pre.Mode = ModeKind.Raw;
		pre.RawSet = Priority.Scope;
		MarkupNode style = Node(ContentType2.Style);
		style.State = StateKind.Normal;
		style.Mode = ModeKind.Raw;
		style.RawSet = Priority.Scope;
	}

	/// <summary>The tag id a named tag opens (see the class comment); UnknownTag for names that are not tags here.</summary>
	internal static byte TagIdOf(ContentType2 name)
	{
		switch (name)
		{
			case ContentType2.A: return 8;
			case ContentType2.B: return 14;
			case ContentType2.Blockquote: return 21;
			case ContentType2.Body: return 22;
			case ContentType2.Br: return 23;
			case ContentType2.Col: return 29;
			case ContentType2.Dir: return 35;
			case ContentType2.Div: return 36;
			case ContentType2.Font: return 42;
			case ContentType2.Head: return 52;
			case ContentType2.Hr: return 53;
			case ContentType2.Html: return 54;
			case ContentType2.I: return 55;
			case ContentType2.Img: return 58;
			case ContentType2.Li: return 65;
			case ContentType2.Meta: return 71;
			case ContentType2.Ol: return 78;
			case ContentType2.Pre: return 84;
			case ContentType2.Span: return 94;
			case ContentType2.Strike: return 95;
			case ContentType2.Style: return 97;
			case ContentType2.Sub: return 98;
			case ContentType2.Sup: return 99;
			case ContentType2.Table: return 100;
			case ContentType2.Td: return 103;
			case ContentType2.Tr: return 109;
			case ContentType2.U: return 111;
			case ContentType2.Ul: return 112;
			default:
				return UnknownTag;
		}
	}

	internal static bool IsInSet(byte tag, Priority set)
	{
		return sets[(int)set, tag];
	}

	private static MarkupNode Node(ContentType2 name)
	{
		return Table[TagIdOf(name)];
	}

	private static void Mark(Priority set, params byte[] tags)
	{
		foreach (byte tag in tags)
		{
			sets[(int)set, tag] = true;
		}
	}
}
