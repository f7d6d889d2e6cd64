using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class WordXmlWriter : IDisposable
{
	/// <summary>
	/// Writes the conditional-formatting state of one table row, derived from the owning table's
	/// style and the row's position, as a single XML element with one combined attribute and twelve
	/// per-piece attributes.
	/// </summary>
	private void WriteRowStyle(TableRow row)
	{
		// Passed as the second argument to every BookmarkStart.b call in this method.
		int num = 19;
		// The style is looked up by the owning table's style name, restricted to table styles.
		IStyle style = this.document.Styles.FindByName(row.OwnerTable.TableStyleName, StyleType.TableStyle);
		// Nothing is written when no such style exists or it has no conditional formats, so rows
		// of plainly styled tables produce no element.
		if (style == null || (style as ConditionalFormatSet).GetConditionalFormats().Count <= 0)
		{
			return;
		}
		// The index is compared with 0 for the first row and with Rows.Count - 1 for the last row,
		// so position decides which flags can be set.
		int rowIndex = row.GetRowIndex();
		Table ownerTable = row.OwnerTable;
		// The twelve pieces start at fixed defaults, and the loop below overwrites only text,
		// text2, text7 and text8; the other eight always keep their defaults.
		string text = BookmarkStart.b("\u001f\u0014\u001d\u001b\u0012\u0011\u0011", num);
		string text2 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f?\u0006\u000b\u0010\u0011", num);
		string text3 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f3\u0014\u0011", num);
		string text4 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f?\u0006\u000b\u0010\u0011", num);
		string text5 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f3\u0014\u0011", num);
		string text6 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f?\u0006\u000b\u0010\u0011", num);
		string text7 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f3\u0014\u0011", num);
		string text8 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f?\u0006\u000b\u0010\u0011", num);
		string text9 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f3\u0014\u0011", num);
		string text10 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f?\u0006\u000b\u0010\u0011", num);
		string text11 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f3\u0014\u0011", num);
		string text12 = BookmarkStart.b("\u0019\b\u000f\u000b\u000f>\n\u0000\t\u000f\u0012\u0011", num);
		// Each conditional format code the style defines is checked once, and codes other than the
		// four cases leave every piece unchanged.
		foreach (ConditionalFormattingCode conditionalFormattingCode in (style as ConditionalFormatSet).GetConditionalFormats().Keys)
		{
			switch (conditionalFormattingCode)
			{
			case ConditionalFormattingCode.FirstRow:
				// For a 5-row table (indices 0 to 4), only row 0 qualifies here, and only when the
				// table enables header-row styling.
				if (rowIndex == 0 && ownerTable.ApplyStyleForHeaderRow)
				{
					text = BookmarkStart.b("\u000b\u001a\u0017\u0015", num);
				}
				break;
			case ConditionalFormattingCode.LastRow:
				// rowIndex != 0 stops a one-row table from marking its only row as both first and
				// last; in a 5-row table only row 4 qualifies.
				if (rowIndex != 0 && rowIndex == ownerTable.Rows.Count - 1 && ownerTable.ApplyStyleForLastRow)
				{
					text2 = BookmarkStart.b("\t\b\u0011\u000b\u000f?\u0006\u000b\u0010\u0011", num);
				}
				break;
			case ConditionalFormattingCode.OddRowBanding:
				// The last row is excluded, so in a 5-row table rows 1 and 3 get odd banding and
				// row 4 does not, even though 4 is even and 3 is odd by index.
				if (rowIndex != ownerTable.Rows.Count - 1 && rowIndex % 2 == 1 && ownerTable.ApplyStyleForBandedRows)
				{
					text7 = BookmarkStart.b("\t\b\u0011\u000b\u000f3\u0014\u0011", num);
				}
				break;
			case ConditionalFormattingCode.EvenRowBanding:
				// Both the first and last rows are excluded, so in a 5-row table only row 2 gets
				// even banding; row 0 is skipped even though 0 % 2 == 0.
				if (rowIndex != 0 && rowIndex != ownerTable.Rows.Count - 1 && rowIndex % 2 == 0 && ownerTable.ApplyStyleForBandedRows)
				{
					text8 = BookmarkStart.b("\t\b\u0011\u000b\u000f?\u0006\u000b\u0010\u0011", num);
				}
				break;
			}
		}
		// The pieces are joined in a fixed order that puts text10 before text9 and text12 before
		// text11, unlike declaration order; changing the order changes the combined value.
		string text13 = string.Concat(new string[]
		{
			text,
			text2,
			text3,
			text4,
			text5,
			text6,
			text7,
			text8,
			text10,
			text9,
			text12,
			text11
		});
		// The element is written only when the combined value differs from this fixed string, so
		// rows whose flags all stay at their defaults usually produce no output.
		if (text13 != BookmarkStart.b("\t\b\u0011\u000b\u000f>\n\u0000\t\u000f\u0012\u0011", num))
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b(")\u0012\u001b\r/\u0002\u0011\u0007\u0011\u001c", num), BookmarkStart.b("&\f\b\u001b%\f\u0011\u001f", num));
			// The combined value goes first, followed by each of the twelve pieces in declaration
			// order from text to text12.
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018+\n\u001c\u000b\u001c", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text13);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018%\u0012\u0018\u0006", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018<\u000b\r\u000f", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text2);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018%\u0001\n\u0017", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text3);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018<\u0011\u0010\u0002>\u0006\u001f", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text4);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018%\u0012\u0018\u0006", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text5);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018<\u000b\r\u000f", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text6);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018%\u0001\n\u0017", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text7);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018<\u0011\u0010\u0002>\u0006\u001f", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text8);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018%\u0012\u0018\u0006", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text9);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018<\u000b\r\u000f", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text10);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018%\u0001\n\u0017", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text11);
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("0\u001a\u001e\u001b!\b\r\u0018<\u0011\u0010\u0002>\u0006\u001f", num), BookmarkStart.b("'\u001e\u000b\u0004\u000f#\bX\u001e\u0015\u0000\u0000", num), BookmarkStart.b("!\u001a\u000e\u0002\u0019\u001a\u001b1\u001b\u001d\u001e\u0001", num), text12);
			// Closes the element opened above; it runs only inside the same branch, so start and
			// end stay paired.
			this.xmlWriter.WriteEndElement();
		}
	}
}
