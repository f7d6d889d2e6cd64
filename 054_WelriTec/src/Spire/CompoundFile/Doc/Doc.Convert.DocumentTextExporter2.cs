/*
 * Builds text fragments for list paragraphs and table rows, using TextBuffer instances and the
 * shared SectionBuffer(). WriteTable walks a table's rows and raises the shared listLevel counter
 * so that WriteTableRow can tell how deeply the table is nested. Each row gets its row definition
 * from GetRowFormatting, and WriteCellItems then writes each cell. GetRowFormatting sets the
 * shared indentLevel field only while WriteCellFormat runs for the row's cells, then resets it to
 * 0. GetParagraphListPrefix resolves a list id and level from the paragraph or its style chain and
 * records list names in CharacterMap().
 */
using System;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using Spire.CompoundFile.Doc;
using WelriTec;
using Drawing = System.Drawing;
namespace Spire.CompoundFile.Doc {
internal partial class DocumentTextExporter2 : ExporterBase, System.IDisposable {
	/// <summary>
	/// Returns an empty string when the format has no owner. Otherwise it returns a token and the
	/// list id, optionally followed by a token and the level number, or an empty string when no
	/// list is found.
	/// </summary>
	private string GetParagraphListPrefix(WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format) {

		WelriTec.Documents.ParagraphStyle style = default;

		int listId = default, levelNumber = default;

		string lfoStyleName = default;

		int key = 16;

		TextBuffer buffer;

		buffer = new TextBuffer();
		string result;

		try {

			if (format.OwnerBase == null) {

				result = string.Empty;
			} else {

				style = null;

				listId = -1;

				levelNumber = -1;

				if (format.OwnerBase is WelriTec.Documents.ParagraphStyle) {

					style = format.OwnerBase as WelriTec.Documents.ParagraphStyle;
				} else if (format.OwnerBase is WelriTec.Documents.Paragraph) {

					style =
					document.Styles.FindByName((format.OwnerBase as WelriTec.Documents.Paragraph).
					StyleName) as WelriTec.Documents.ParagraphStyle;
				}

				lfoStyleName = string.Empty;

				// The paragraph's own list settings take precedence. The style loop below only
				// fills listId or levelNumber while they are still -1.
				if (paragraph != null
					&& paragraph.ListFormat.ListType != WelriTec.Documents.ListType.NoList
					&& !string.IsNullOrEmpty(paragraph.ListFormat.CurrentListStyle.Name)) {

					// The value stored for the list style name is shifted up by one, so a stored 0
					// becomes list id 1.
					listId = PropertyCounts()[paragraph.ListFormat.CurrentListStyle.Name] + 1;

					lfoStyleName = paragraph.ListFormat.LFOStyleName;

					// The level is taken only when key 0 is set on the list format; otherwise a
					// style in the chain may supply it.
					if (paragraph.ListFormat.HasKey(0)) {

						levelNumber = paragraph.ListFormat.ListLevelNumber;
					}
				}

				// Walks from the resolved style up through BaseStyle. The nearest style that
				// defines a value wins, because later styles only fill values still at -1.
				while (style != null) {

					if (listId == -1
						&& style.ListFormat.CurrentListStyle != null
						&& !string.IsNullOrEmpty(style.ListFormat.CurrentListStyle.Name)) {

						listId = PropertyCounts()[style.ListFormat.CurrentListStyle.Name] + 1;

						lfoStyleName = style.ListFormat.LFOStyleName;
					}

					if (levelNumber == -1 && style.ListFormat.HasKey(0)) {

						levelNumber = style.ListFormat.ListLevelNumber;
					}

					style = style.BaseStyle;
				}

				if (listId != -1) {

					buffer.Append(newLine + ClipboardData.b("", key));

					buffer.Append(listId);

					// CharacterMap keeps one name per list id. The first entry stays unless it is
					// empty and a non-empty name arrives.
					if (!CharacterMap().ContainsKey(listId)) {

						CharacterMap().Add(listId, lfoStyleName);
					} else if (string.IsNullOrEmpty(CharacterMap()[listId]) && !string.IsNullOrEmpty(lfoStyleName)) {

						CharacterMap()[listId] = lfoStyleName;
					}

					// A level is written only when one was found and it is below 9. For example, 3
					// is written, but 9 leaves only the list id.
					if (levelNumber != -1 && levelNumber < 9) {

						buffer.Append(newLine + ClipboardData.b("", key));

						buffer.Append(levelNumber);
					}
				}

				result = buffer.ToString();
			}
		} finally {

			// The buffer is disposed even when a lookup above throws.
			if (buffer != null) {
				((System.IDisposable)buffer).Dispose();
			}
		}

		return result;
	}

	private void WriteTable(WelriTec.Table table) {

		// The counter stays raised while the rows are written, so a table inside a cell writes its
		// rows at a higher level. The decrement restores the outer value.
		listLevel++;

		int index = default, count = default;

		WelriTec.TableRow row = default;

		for (index = 0, count = table.Rows.Count; index < count; index++) {

			row = table.Rows[index];

			WriteTableRow(row);
		}

		listLevel--;
	}

	private void WriteTableRow(WelriTec.TableRow row) {

		string rowFormat = default;

		int index = default, count = default;

		WelriTec.TableCell cell = default;

		WelriTec.TableRow parentRow = default;

		int key = 13;

		rowFormat = GetRowFormatting(row.RowFormat);

		// Only at level 1 is the row formatting also emitted ahead of the cells.
		if (listLevel == 1) {

			SectionBuffer().Append(rowFormat);
		}

		for (index = 0, count = row.Cells.Count; index < count; index++) {

			cell = row.Cells[index];

			WriteCellItems(cell);
		}

		// Nested rows wrap their formatting in key-13 tokens and emit it after the cells.
		if (listLevel != 1) {

			rowFormat =
			ClipboardData.b("", key) +
			newLine +
			ClipboardData.b("", key) +
			newLine +
			ClipboardData.b("", key) +
			rowFormat +
			newLine +
			ClipboardData.b("", key);
		}

		SectionBuffer().Append(rowFormat);

		// When this row's table sits inside a row of an outer table, the outer row's formatting is
		// emitted again so that row continues. Otherwise a closing pair of tokens is written.
		if (row.OwnerTable != null
			&& row.OwnerTable.Owner != null
			&& row.OwnerTable.Owner.OwnerBase != null
			&& row.OwnerTable.Owner.OwnerBase is WelriTec.TableRow) {

			parentRow = row.OwnerTable.Owner.OwnerBase as WelriTec.TableRow;

			SectionBuffer().Append(GetRowFormatting(parentRow.RowFormat));
		} else {

			SectionBuffer().Append(ClipboardData.b("", key) + newLine + ClipboardData.b("", key));
		}
	}

	private string GetRowFormatting(WelriTec.Formatting.RowFormat format) {

		WelriTec.Section section = default;

		WelriTec.TableRow row = default;

		WelriTec.TableCell cell = default;

		WelriTec.Documents.Borders borders = default;

		string spacing = default;

		string result = default;

		int index = default, count = default;

		int key = 12;

		TextBuffer buffer;

		buffer = new TextBuffer();

		try {

			row = format.OwnerRow;

			buffer.Append(newLine + ClipboardData.b("", key));

			// Adds an extra token when this row is the same object as its table's last row.
			if (row != null && row.OwnerTable != null && object.ReferenceEquals(row, row.OwnerTable.LastRow)) {

				buffer.Append(newLine + ClipboardData.b("", key));
			}

			if (row != null && row.IsHeader) {

				buffer.Append(newLine + ClipboardData.b("", key));
			}

			if (format.LeftIndent != 0f) {

				// Worked example: a LeftIndent of 12.5 rounds to 250 and is written as 142 after
				// subtracting 108.
				int leftIndent = (int)Math.Round(format.LeftIndent * 20f);

				buffer.Append(newLine + ClipboardData.b("", key) + (leftIndent - 108).ToString());
			}

			// A value of -1 means no cell spacing. Otherwise the same rounded value is written
			// four times; for example, 1.5 gives "30".
			if (format.CellSpacing != -1f) {

				spacing = ((int)Math.Round(format.CellSpacing * 20f)).ToString();

				buffer.Append(newLine + ClipboardData.b("", key) + spacing);

				buffer.Append(newLine + ClipboardData.b("", key) + spacing);

				buffer.Append(newLine + ClipboardData.b("", key) + spacing);

				buffer.Append(newLine + ClipboardData.b("", key) + spacing);

				buffer.Append(
				newLine +
				ClipboardData.b("", key) +
				newLine +
				ClipboardData.b("", key) +
				newLine +
				ClipboardData.b("", key) +
				newLine +
				ClipboardData.b("", key));
			} else if (format.LeftIndent > 0f) {

				buffer.Append(newLine + ClipboardData.b("", key));
			}

			if (format.Height != 0f) {

				buffer.Append(newLine + ClipboardData.b("", key) + ((int)Math.Round(row.Height * 20f)).ToString());
			}

			if (!format.IsAutoResized && row != null && row.OwnerTable != null) {

				// With a non-empty grid and Docx table formatting, the last grid entry is written
				// as the width. Otherwise the preferred width type chooses the output.
				if (row.OwnerTable.TableGrid.Count > 0 && row.OwnerTable.DocxTableFormat.HasFormat) {

					int gridWidth = (int)row.OwnerTable.TableGrid[row.OwnerTable.TableGrid.Count - 1];

					buffer.Append(newLine + ClipboardData.b("", key) + gridWidth.ToString());

					buffer.Append(newLine + ClipboardData.b("", key));
				} else {

					switch (row.OwnerTable.PreferredWidth.Type) {
					case WelriTec.WidthType.None:
						buffer.Append(newLine + ClipboardData.b("", key));
						buffer.Append(newLine + ClipboardData.b("", key));
						break;

					case WelriTec.WidthType.Auto:
						buffer.Append(newLine + ClipboardData.b("", key));
						buffer.Append(newLine + ClipboardData.b("", key));
						break;

					case WelriTec.WidthType.Percentage:
						// The percentage value is multiplied by 50, so 100 is written as 5000.
						buffer.Append(newLine + ClipboardData.b("", key) + (row.OwnerTable.PreferredWidth.Value * 50).ToString());
						buffer.Append(newLine + ClipboardData.b("", key));
						break;

					case WelriTec.WidthType.Twip:
						buffer.Append(newLine + ClipboardData.b("", key) + row.OwnerTable.PreferredWidth.Value.ToString());
						buffer.Append(newLine + ClipboardData.b("", key));
						break;
					}
				}
			}

			if (row != null) {

				buffer.Append(CharacterFormatToRtf(row.CharacterFormat));
			}

			if (format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Right) {

				buffer.Append(newLine + ClipboardData.b("", key));
			} else if (format.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center) {

				buffer.Append(newLine + ClipboardData.b("", key));
			} else {

				buffer.Append(newLine + ClipboardData.b("", key));
			}

			// Row borders are used unless they are both absent and default while the table has
			// borders; in that case the table's borders apply.
			if (!format.Borders.NoBorder
				|| !format.Borders.IsDefault
				|| row.OwnerTable.TableFormat.Borders.NoBorder) {

				borders = format.Borders;
			} else {

				borders = row.OwnerTable.TableFormat.Borders;
			}

			buffer.Append(WriteBorders(borders));

			if (!format.Paddings.IsDefault) {

				buffer.Append(WritePaddings(format.Paddings, true));
			}

			// indentLevel is read by WriteCellFormat. It holds the section's right margin times
			// 20, rounded, when the row has no left indent, and the left indent times 20
			// otherwise.
			section = GetOwnerSection(row);

			if (section != null && format.LeftIndent == 0f) {

				indentLevel = (int)Math.Round(section.PageSetup.Margins.Right * 20f);
			} else {

				indentLevel = (int)Math.Round(format.LeftIndent * 20f);
			}

			if (row != null) {

				for (index = 0, count = row.Cells.Count; index < count; index++) {

					cell = row.Cells[index];

					if (cell != null && cell.CellFormat != null) {

						buffer.Append(Environment.NewLine);

						buffer.Append(WriteCellFormat(cell.CellFormat));
					}
				}
			}

			// Reset after the cells so this row's indent does not carry past this method.
			indentLevel = 0;

			buffer.Append(Environment.NewLine);

			result = buffer.ToString();
		} finally {

			if (buffer != null) {
				((System.IDisposable)buffer).Dispose();
			}
		}

		return result;
	}
}
}
