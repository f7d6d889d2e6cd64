/*
 * Writes parts of a worksheet's XML through an XmlTextWriter, reading from this.worksheet, its
 * Context(), this.afem and this.afep.stringTable. WriteSheetView, WriteSelectionDetails and
 * WriteMergedRanges each open and close their own elements, so the caller only needs an element
 * already open to nest them in. WriteMergedRanges writes nothing at all when there are no ranges.
 * WriteCellAttributes writes attributes only, so it must run while the caller's start element is
 * still open and before any child content is written.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter9 : object
{
	// Methods
	private void WriteSheetView(System.Xml.XmlTextWriter writer)
	{
		int textId = 10;
		writer.WriteStartElement(RecordTableEnumerator.b("", textId));
		// The two-part value is written only when both ResolveWidth(0) and GetOffset(0) are
		// non-negative; a negative result from either gives the fixed fallback value instead.
		if (this.worksheet.Context().ResolveWidth(0) >= 0 && this.worksheet.Context().GetOffset(0) >= 0)
		{
			// The parts concatenate as column letters, row, separator, column letters, row. Both
			// rows are shifted to 1-based, so NonEmptyCount 4 and GetOffset(0) 9 become 5 and 10.
			object[] parts = new object[]
			{
				FormatDetector.ColumnNumberToLetters(this.worksheet.Context().LastUsedIndex),
				this.worksheet.Context().NonEmptyCount + 1,
				RecordTableEnumerator.b("", textId),
				FormatDetector.ColumnNumberToLetters(this.worksheet.Context().ResolveWidth(0)),
				this.worksheet.Context().GetOffset(0) + 1
			};
			string text = string.Concat(parts);
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), text);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		writer.WriteEndElement();
	}

	private void WriteSelectionDetails(System.Xml.XmlTextWriter writer)
	{
		int textId = 1;
		// Two elements are opened here and closed together at the end of the method, with the
		// record children nested inside the inner one.
		writer.WriteStartElement(RecordTableEnumerator.b("", textId));
		writer.WriteStartElement(RecordTableEnumerator.b("", textId));
		if (this.afem.Sheets().ProtectsWindows())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (this.worksheet.IsHidden())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		// Here and for IsProtected, IsSelected and IsFrozen, the attribute is written when the
		// check is false, unlike the other flags.
		if (!this.worksheet.IsLocked())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (!this.worksheet.IsProtected())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (!this.worksheet.IsSelected())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (this.worksheet.IsGridShown())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (this.worksheet.IsMerged())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (!this.worksheet.IsFrozen())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		// Values of 64 or more suppress both the flag written here and the index written further
		// down, since both use the same test.
		int colorIndex = this.worksheet.TabColorIndex();
		if (colorIndex < 64)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		string direction = EnumTextConverter2.ToDisplayText(this.worksheet.TextDirection());
		// A null from ToDisplayText means no attribute is written.
		if (direction != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), direction);
		}
		// Written only when TextDirection() is SheetState.VeryHidden and rows are not selectable.
		if (this.worksheet.TextDirection() == SheetState.VeryHidden && !this.worksheet.IsRowSelectable())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (this.worksheet.Direction() != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(this.worksheet.Direction()));
		}
		// Margins2() must hold at least three values; each is written only when it differs from
		// its fixed comparison value of 100, 60 or 100.
		if (this.worksheet.Margins2()[0] != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(this.worksheet.Margins2()[0]));
		}
		if (this.worksheet.Margins2()[1] != 60)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(this.worksheet.Margins2()[1]));
		}
		if (this.worksheet.Margins2()[2] != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(this.worksheet.Margins2()[2]));
		}
		if (colorIndex < 64)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(colorIndex));
		}
		// Every attribute of the inner element has to be written before the first child element
		// starts, because attributes written after that would land on the child.
		writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		// The column letters are followed by the 1-based row, so FirstRow 0 yields row 1.
		string topLeftCell = FormatDetector.ColumnNumberToLetters(this.worksheet.FirstColumn()) + EnumTextConverter2.ToInvariantString(this.worksheet.FirstRow() + 1);
		writer.WriteAttributeString(RecordTableEnumerator.b("", textId), topLeftCell);
		SeriesRecord record = SeriesRecord.Load(this.worksheet);
		if (record.Info != null)
		{
			NumericEntry entry = record.Info;
			writer.WriteStartElement(RecordTableEnumerator.b("", textId));
			// A MinValue or MaxValue of exactly zero is left out, while Caption is always written.
			if (entry.MinValue != 0d)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(entry.MinValue));
			}
			if (entry.MaxValue != 0d)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(entry.MaxValue));
			}
			if (entry.Format != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", textId), entry.Format);
			}
			if (entry.Symbol != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", textId), entry.Symbol);
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), entry.Caption);
			writer.WriteEndElement();
		}
		// Each entry is cast to TextRecord4, so any other object in the list throws
		// InvalidCastException.
		ArrayList items = record.Entries;
		for (int i = 0; i < items.Count; i++)
		{
			TextRecord4 item = (TextRecord4) items[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", textId));
			if (item.Name != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", textId), item.Name);
			}
			if (item.Title != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", textId), item.Title);
			}
			if (item.Flags != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(item.Flags));
			}
			// Label is skipped both when null and when empty, whereas Name and Title are skipped
			// only when null.
			if (item.Label != null && item.Label.Length > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", textId), item.Label);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteMergedRanges(System.Xml.XmlTextWriter writer)
	{
		int textId = 2;
		// Returning before any output means an empty collection leaves no element behind at all.
		if (this.worksheet.Context().Notifier().Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", textId));
		CellRangeCollection list = this.worksheet.Context().Notifier();
		// The count attribute equals the number of child elements written by the loop below.
		writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(list.Count));
		for (int index = 0; index < list.Count; index++)
		{
			RangeBounds range = list[index];
			writer.WriteStartElement(RecordTableEnumerator.b("", textId));
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.FormatRangeAddress(range));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteCellAttributes(Track track, int styleIndex, int firstIndex, int lastIndex, System.Xml.XmlTextWriter writer)
	{
		int textId = 0;
		// The span is written only for more than one index and is 1-based, so firstIndex 2 and
		// lastIndex 5 give 3, the separator, then 6.
		if (lastIndex > firstIndex)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), string.Concat((object) (firstIndex + 1), (object) RecordTableEnumerator.b("", textId), (object) (lastIndex + 1)));
		}
		// A styleIndex of -1 or less means none, and an index missing from stringTable is skipped;
		// otherwise the stored text and a fixed second attribute are both written.
		if (styleIndex > -1 && this.afep.stringTable.Contains(styleIndex))
		{
			string text = (string) this.afep.stringTable[styleIndex];
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), text);
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		// The value from Beats() is always written, whatever the flags below.
		double width = track.Beats();
		writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(width));
		if (!track.IsEnabled())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (track.IsSelected())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
		if (track.Pitch() != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), EnumTextConverter2.ToInvariantString(track.Pitch()));
		}
		if (track.IsHighlighted())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", textId), RecordTableEnumerator.b("", textId));
		}
	}
}
