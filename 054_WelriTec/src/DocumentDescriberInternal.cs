/*
 * Builds control-word text for paragraph frames, paragraph list membership and table rows during
 * export. DescribeFrame and DescribeParagraphList assemble their text in a TextBuffer and return
 * it. DescribeTable and DescribeRow write straight into the buffer from GetSectionBuffer. Row
 * output depends on the nestingLevel field, which DescribeTable raises before walking its rows and
 * lowers afterwards, so rows need to be described through DescribeTable to see the right depth.
 * List numbering reads the maps returned by GetCountsByName and fills the one from GetNamesById.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
	private string DescribeFrame(ParagraphFormat format)
	{
		// A paragraph that is not a frame produces no frame text, so the caller gets an empty
		// string.
		if (!format.IsFrame)
		{
			return string.Empty;
		}
		int key = 13;
		using (TextBuffer buffer = new TextBuffer())
		{
			// Each position setting adds at most one control word, and a position outside 0 to 2
			// adds nothing.
			switch (format.FrameHorizontalPos)
			{
				case 0:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case 1:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case 2:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
			}

			switch (format.FrameVerticalPos)
			{
				case 0:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case 1:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case 2:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
			}

			// The listed offsets map to fixed control words with no number, while any other value
			// carries its number; for example, 1440 appends a control word followed by "1440".
			switch (format.FrameX)
			{
				case -16:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case -12:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case -8:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case -4:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case 0:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				default:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.FrameX.ToString());
					break;
			}

			// This follows the FrameX rule, with -20 as one more fixed value.
			switch (format.FrameY)
			{
				case -20:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case -16:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case -12:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case -8:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case -4:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				case 0:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					break;
				default:
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.FrameY.ToString());
					break;
			}

			// Height is written only when it is nonzero and the rule is AtLeast or Exact, so any
			// other rule emits nothing even when a height is set.
			if (format.FrameHeight != 0)
			{
				switch (format.FrameHeightRule)
				{
					case FrameSizeRule.AtLeast:
						buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.FrameHeight.ToString());
						break;
					case FrameSizeRule.Exact:
						buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.FrameHeight.ToString());
						break;
				}
			}

			// Width must be positive, unlike height, which only has to be nonzero, so a negative
			// width is dropped.
			if (format.FrameWidth > 0)
			{
				buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.FrameWidth.ToString());
			}

			if (format.FrameAnchorLock)
			{
				buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
			}

			if (format.FrameHorizontalDistanceFromText != 0)
			{
				buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.FrameHorizontalDistanceFromText.ToString());
			}

			if (format.FrameVerticalDistanceFromText != 0)
			{
				buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key) + format.FrameVerticalDistanceFromText.ToString());
			}

			if (format.FrameWrapType == FrameTextWrap.Around)
			{
				buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
			}

			return buffer.ToString();
		}
	}

	private string DescribeParagraphList(Paragraph paragraph, ParagraphFormat format)
	{
		int key = 2;
		using (TextBuffer buffer = new TextBuffer())
		{
			// Without an owner there is no style chain to search, so nothing is written.
			if (format.OwnerBase == null)
			{
				return string.Empty;
			}

			ParagraphStyle style = null;
			int listId = -1;
			int level = -1;
			// The owner is the style itself, or the paragraph's named style from document.Styles;
			// the as-cast leaves null if that style is not a ParagraphStyle, which skips the walk
			// below.
			if (format.OwnerBase is ParagraphStyle)
			{
				style = format.OwnerBase as ParagraphStyle;
			}
			else if (format.OwnerBase is Paragraph)
			{
				style = document.Styles.FindByName((format.OwnerBase as Paragraph).StyleName) as ParagraphStyle;
			}

			string styleName = string.Empty;
			// List settings on the paragraph itself come first. The id is one more than the count
			// stored for the list style name, so a stored 2 gives id 3.
			if (paragraph != null
				&& paragraph.ListFormat.ListType != ListType.NoList
				&& !string.IsNullOrEmpty(paragraph.ListFormat.CurrentListStyle.Name))
			{
				listId = GetCountsByName()[paragraph.ListFormat.CurrentListStyle.Name] + 1;
				styleName = paragraph.ListFormat.LFOStyleName;
				if (paragraph.ListFormat.HasKey(0))
				{
					level = paragraph.ListFormat.ListLevelNumber;
				}
			}

			// Walks up the base styles. The -1 checks mean the nearest style with a named list
			// supplies the id and name, and the nearest with key 0 supplies the level.
			while (style != null)
			{
				if (listId == -1
					&& style.ListFormat.CurrentListStyle != null
					&& !string.IsNullOrEmpty(style.ListFormat.CurrentListStyle.Name))
				{
					listId = GetCountsByName()[style.ListFormat.CurrentListStyle.Name] + 1;
					styleName = style.ListFormat.LFOStyleName;
				}
				if (level == -1 && style.ListFormat.HasKey(0))
				{
					level = style.ListFormat.ListLevelNumber;
				}
				style = style.BaseStyle;
			}

			if (listId != -1)
			{
				buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
				buffer.AppendInt(listId);
				// Stores the style name the first time an id is seen, and a later non-empty name
				// replaces only an empty one.
				if (!GetNamesById().ContainsKey(listId))
				{
					GetNamesById().Add(listId, styleName);
				}
				else if (string.IsNullOrEmpty(GetNamesById()[listId]) && !string.IsNullOrEmpty(styleName))
				{
					GetNamesById()[listId] = styleName;
				}

				// Only levels 0 through 8 are written, so a level of 9 or more is dropped.
				if (level != -1 && level < 9)
				{
					buffer.AppendText(controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
					buffer.AppendInt(level);
				}
			}

			return buffer.ToString();
		}
	}

	private void DescribeTable(Table table)
	{
		// A value of 1 means a top-level table, and anything higher means the table sits inside a
		// cell.
		nestingLevel++;
		int count = table.Rows.Count;
		for (int i = 0; i < count; i++)
		{
			TableRow row = table.Rows[i];
			DescribeRow(row);
		}
		nestingLevel--;
	}

	private void DescribeRow(TableRow row)
	{
		int key = 11;
		// The row format is computed before the cells. A top-level row emits it ahead of its cell
		// content, while a nested row emits it afterwards, wrapped in extra control words.
		string rowFormat = WriteRowFormat(row.RowFormat);
		if (nestingLevel == 1)
		{
			GetSectionBuffer().AppendText(rowFormat);
		}

		int count = row.Cells.Count;
		for (int i = 0; i < count; i++)
		{
			TableCell cell = row.Cells[i];
			WriteCellContent(cell);
		}

		if (nestingLevel != 1)
		{
			rowFormat = string.Concat(new string[]
			{
				Spire.CompoundFile.Doc.ClipboardData.b("", key),
				controlPrefix,
				Spire.CompoundFile.Doc.ClipboardData.b("", key),
				controlPrefix,
				Spire.CompoundFile.Doc.ClipboardData.b("", key),
				rowFormat,
				controlPrefix,
				Spire.CompoundFile.Doc.ClipboardData.b("", key)
			});
		}
		GetSectionBuffer().AppendText(rowFormat);

		// For a table inside a cell of an outer row, the outer row's formatting is written again
		// after this row and the closing words below are skipped.
		if (row.OwnerTable != null
			&& row.OwnerTable.Owner != null
			&& row.OwnerTable.Owner.OwnerBase != null
			&& row.OwnerTable.Owner.OwnerBase is TableRow)
		{
			TableRow outerRow = row.OwnerTable.Owner.OwnerBase as TableRow;
			GetSectionBuffer().AppendText(WriteRowFormat(outerRow.RowFormat));
			return;
		}

		// Any other row ends with these closing control words.
		GetSectionBuffer().AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", key) + controlPrefix + Spire.CompoundFile.Doc.ClipboardData.b("", key));
	}
}
