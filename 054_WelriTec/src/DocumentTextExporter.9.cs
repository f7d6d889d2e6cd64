/*
 * Turns paragraph frame settings, list membership and table structure into separator-prefixed
 * style tokens for text export. BuildFrameStyle and BuildParagraphStyle return buffers for the
 * caller to combine. WriteTable and WriteTableRow write directly into EndnoteBuffer(). The shared
 * bodyDepth field tells each row whether it is at the top level (1) or inside a nested table
 * (greater than 1), which changes how its row format is wrapped.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
	/// <summary>
	/// 块布局
	/// </summary>
	private TextBuffer BuildFrameStyle(ParagraphFormat paraformat)
	{
		byte vpos;
		byte hpos;
		short posX, posY;
		ScanMode rule;

		TextBuffer c = new TextBuffer();

		// Paragraphs that are not frames yield a buffer holding only an empty string, so callers
		// can append the result without a null check.
		if (!paraformat.IsFrame)
		{
			c.Append(string.Empty);
			return c;
		}

		hpos = paraformat.FrameHorizontalPos;
		if (hpos == 0)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (hpos == 1)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (hpos == 2)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}

		vpos = paraformat.FrameVerticalPos;
		if (vpos == 0)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (vpos == 1)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (vpos == 2)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}

		// The negative values -4, -8, -12 and -16, and zero, each get a fixed token with no
		// number. Any other X is written as a token followed by FrameXEx rather than FrameX
		// itself.
		posX = paraformat.FrameX;
		if (posX == -8)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posX == -4)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posX == -16)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posX == -12)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posX == 0)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else
		{
			c.Append(separator + BookmarkStart.b("", 16) + paraformat.FrameXEx.ToString());
		}

		// Y recognises one more special value than X (-20). Otherwise it follows the same pattern
		// and appends FrameYEx for ordinary positions.
		posY = paraformat.FrameY;
		if (posY == -8)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posY == -4)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posY == -20)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posY == -16)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posY == -12)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else if (posY == 0)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		else
		{
			c.Append(separator + BookmarkStart.b("", 16) + paraformat.FrameYEx.ToString());
		}

		// A height is written only when it is non-zero and its rule is AtLeast or Exact; any other
		// rule appends nothing.
		if (paraformat.FrameHeight != 0)
		{
			rule = paraformat.FrameHeightRule;
			switch (rule)
			{
				case ScanMode.AtLeast:
					c.Append(separator + BookmarkStart.b("", 16) + paraformat.FrameHeight.ToString());
					break;
				case ScanMode.Exact:
					c.Append(separator + BookmarkStart.b("", 16) + paraformat.FrameHeight.ToString());
					break;
			}
		}

		// Width must be strictly positive, while the distances below are written for any non-zero
		// value, negative ones included.
		if (paraformat.FrameWidth > 0)
		{
			c.Append(separator + BookmarkStart.b("", 16) + paraformat.FrameWidth.ToString());
		}

		if (paraformat.FrameAnchorLock)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}

		if (paraformat.FrameHorizontalDistanceFromText != 0)
		{
			c.Append(separator + BookmarkStart.b("", 16) + paraformat.FrameHorizontalDistanceFromText.ToString());
		}

		if (paraformat.FrameVerticalDistanceFromText != 0)
		{
			c.Append(separator + BookmarkStart.b("", 16) + paraformat.FrameVerticalDistanceFromText.ToString());
		}

		if (paraformat.FrameWrapType == Repeat.Around)
		{
			c.Append(separator + BookmarkStart.b("", 16));
		}
		return c;
	}

	/// <summary>
	///段落样式信息
	/// </summary>
	/// <param name="paragraph"></param>
	/// <returns></returns>
	private OutputBuffer BuildParagraphStyle(Paragraph paragraph, ParagraphFormat paraformat)
	{
		ParagraphStyle style;
		int id, level;
		string listStyle;

		OutputBuffer c = new OutputBuffer();
		// A paragraph whose list format is an empty list produces no tokens at all, before any
		// style lookup happens.
		if (paragraph != null && paragraph.ListFormat.IsEmptyList)
		{
			return c;
		}
		if (paraformat.OwnerBase == null)
		{
			c.Append(string.Empty);
			return c;
		}

		style = null;
		id = -1;
		level = -1;
		// The starting style is either the owner itself or, when the owner is a paragraph, the
		// style found in the document under that paragraph's style name.
		if (paraformat.OwnerBase is ParagraphStyle)
		{
			style = paraformat.OwnerBase as ParagraphStyle;
		}
		else if (paraformat.OwnerBase is Paragraph)
		{
			style = document.Styles.FindByName((paraformat.OwnerBase as Paragraph).StyleName) as ParagraphStyle;
		}
		listStyle = string.Empty;

		if (paragraph != null)
		{
			if (paragraph.ListFormat.ListType != ListType.NoList
				&& !string.IsNullOrEmpty(paragraph.ListFormat.CurrentListStyle.Name))
			{
				// The list id is the count stored for the list style's name plus one, so a stored
				// count of 2 yields id 3.
				id = TagCounts()[paragraph.ListFormat.CurrentListStyle.Name] + 1;
				listStyle = paragraph.ListFormat.LFOStyleName;
				if (paragraph.ListFormat.HasKey(0))
				{
					level = paragraph.ListFormat.ListLevelNumber;
				}
			}
		}

		// Walking up the BaseStyle chain fills only values still at -1. A paragraph's own list
		// settings therefore win over its style's, and nearer styles win over their bases.
		while (style != null)
		{
			if (id == -1
				&& style.ListFormat.CurrentListStyle != null
				&& !string.IsNullOrEmpty(style.ListFormat.CurrentListStyle.Name))
			{
				id = TagCounts()[style.ListFormat.CurrentListStyle.Name] + 1;
				listStyle = style.ListFormat.LFOStyleName;
			}
			if (level == -1 && style.ListFormat.HasKey(0))
			{
				level = style.ListFormat.ListLevelNumber;
			}
			style = style.BaseStyle;
		}

		// Without any list id, the paragraph carries no list tokens and the level is ignored too.
		if (id == -1)
		{
			return c;
		}
		c.Append(separator + BookmarkStart.b("", 15));
		c.Append(id);
		// NameById keeps the first list style name recorded for an id. A later name replaces it
		// only when the stored entry is null or empty.
		if (NameById().ContainsKey(id))
		{
			if (string.IsNullOrEmpty(NameById()[id]) && !string.IsNullOrEmpty(listStyle))
			{
				NameById()[id] = listStyle;
			}
		}
		else
		{
			NameById().Add(id, listStyle);
		}

		// Only levels 0 to 8 are written; an unknown level (-1) or a level of 9 or more ends
		// output after the id.
		if (level == -1 || level >= 9)
		{
			return c;
		}
		c.Append(separator + BookmarkStart.b("", 15));
		c.Append(level);
		return c;
	}

	/// <summary>
	/// 解析table信息
	/// </summary>
	/// <param name="table"></param>
	private void WriteTable(Table table)
	{
		// Raising bodyDepth before the rows are written makes rows of a table inside a cell see a
		// depth above 1.
		bodyDepth++;

		table.ResetCells();

		for (int i = 0, cnt = table.Rows.Count; i < cnt; i++)
		{
			TableRow row = table.Rows[i];
			WriteTableRow(row);
		}
		bodyDepth--;
	}

	private string BuildTableStyle(BorderFormat3 format, Table table)
	{
		string align;
		if (format == null)
		{
			return string.Empty;
		}
		// The result is read with ToString before the using block disposes the temporary buffer.
		using (OutputBuffer stemp = new OutputBuffer())
		{
			stemp.Append(string.Concat(separator, BookmarkStart.b("", 0)));
			stemp.Append(FormatBorders(format.GetBorders()));
			stemp.Append(ColorToCss(format.GetBackColor()));
			if (format.GetLeftIndent() > 0f)
			{
				stemp.Append(string.Concat(separator, BookmarkStart.b("", 0)));
			}
			if (!format.GetPaddings().IsDefault)
			{
				stemp.Append(FormatPaddings(format.GetPaddings(), true));
			}
			// The alignment token is chosen by comparing the CSS value against known strings, with
			// the final branch covering any value not matched.
			align = ShapeValueParser.ToCssValue(format.GetHorizontalAlignment());
			if (align == BookmarkStart.b("", 0))
			{
				stemp.Append(string.Concat(separator, BookmarkStart.b("", 0)));
			}
			else if (align == BookmarkStart.b("", 0))
			{
				stemp.Append(string.Concat(separator, BookmarkStart.b("", 0)));
			}
			else if (align == BookmarkStart.b("", 0))
			{
				stemp.Append(string.Concat(separator, BookmarkStart.b("", 0)));
			}
			else if (align == BookmarkStart.b("", 0))
			{
				stemp.Append(string.Concat(separator, BookmarkStart.b("", 0)));
			}
			else
			{
				stemp.Append(string.Concat(separator, BookmarkStart.b("", 0)));
			}
			return stemp.ToString();
		}
	}

	/// <summary>
	/// 解析TableRow信息
	/// </summary>
	/// <param name="row"></param>
	private void WriteTableRow(TableRow row)
	{
		int i, cnt;

		TableCell cell;
		TableRow parentRow;
		string out_of_nested_table_format;

		out_of_nested_table_format = SerializeRow(row.RowFormat);

		// A top-level row writes its format before its cells and again after them; a nested row
		// writes it only after the cells.
		if (bodyDepth == 1)
		{
			EndnoteBuffer().Append(out_of_nested_table_format.ToString());
		}

		for (i = 0, cnt = row.Cells.Count; i < cnt; i++)
		{
			cell = row.Cells[i];
			WriteCellContent(cell);
		}

		if (bodyDepth != 1)
		{
			// Nested rows get their format wrapped in extra tokens on both sides.
			out_of_nested_table_format = BookmarkStart.b("", 10) + separator + BookmarkStart.b("", 10) + separator
				+ BookmarkStart.b("", 10) + out_of_nested_table_format + separator + BookmarkStart.b("", 10);
		}
		EndnoteBuffer().Append(out_of_nested_table_format.ToString());

		// When the row's table is owned by something inside a TableRow, the parent row's format is
		// written again and the closing token pair below is skipped.
		if (row.OwnerTable != null && row.OwnerTable.Owner != null
			&& row.OwnerTable.Owner.OwnerBase != null
			&& row.OwnerTable.Owner.OwnerBase is TableRow)
		{
			parentRow = row.OwnerTable.Owner.OwnerBase as TableRow;
			EndnoteBuffer().Append(SerializeRow(parentRow.RowFormat));
			return;
		}

		EndnoteBuffer().Append(BookmarkStart.b("", 10) + separator + BookmarkStart.b("", 10));
	}
}
