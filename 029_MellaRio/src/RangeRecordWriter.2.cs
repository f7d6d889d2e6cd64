/*
 * Collects the column styles, defined names, spans and page header/footer parts a sheet needs
 * before its records are written, reusing matching entries from lists shared by the whole book.
 * The constructor registers a default column descriptor and a default defined name in the book.
 * LoadShapes and LoadNames then map each track channel and cell index to a matching or newly added
 * book entry, and lookups fall back to the defaults. BuildSpans turns the data writer's pending
 * ranges into ColumnSpan objects with a resolved style, and BuildRangeBuckets parses header and
 * footer sections and gives their fonts 1-based indices. The span queries drop spans that end
 * above the queried row, so they expect rows to be asked for in ascending order.
 */
using System;
using System.Collections;

internal partial class RangeRecordWriter
{
	/// <summary>
	/// Fallback returned by GetEntryName for any channel that LoadShapes did not map, because it
	/// matched this descriptor.
	/// </summary>
	internal ColumnDescriptor DefaultColumn = null;

	internal DefinedName2 DefaultName = null;

	internal ColumnDescriptor CurrentColumn = null;

	internal DefinedName2 CurrentName = null;

	internal ArrayList ColumnList = null;

	internal ArrayList NameList = null;

	/// <summary>
	/// Maps a cell index to the name of its DefinedName2. Cells matching DefaultName get no entry.
	/// </summary>
	internal Hashtable NameIndex = null;

	/// <summary>
	/// Maps a track channel to a column descriptor name. Filled only by LoadShapes.
	/// </summary>
	internal Hashtable ColumnNameIndex = null;

	internal SheetContext Context = null;

	internal SheetDataWriter DataWriter;

	internal BookModel Book;

	internal string SheetName = null;

	internal string NamePrefix = null;

	/// <summary>
	/// Built by BuildSpans. The span queries below remove spans from it as they pass, so it shrinks
	/// during writing.
	/// </summary>
	internal ArrayList SpanList = null;

	internal bool HasHiddenCells = false;

	internal bool HasAltHeaderFooter = false;

	internal ArrayList[] AltHeaderSections = null;

	internal ArrayList[] AltFooterSections = null;

	/// <summary>
	/// Three slots, one per section index 0 to 2. The array stays null until one section parses to
	/// a non-empty list, and empty sections leave their slot null.
	/// </summary>
	internal ArrayList[] HeaderSections = null;

	internal ArrayList[] FooterSections = null;

	/// <summary>
	/// Consumed by TakePendingSpans, which removes each entry it returns.
	/// </summary>
	internal ArrayList PendingEntries = null;

	internal RangeRecordWriter(BookModel book, SheetContext context)
	{
		Book = book;
		Context = context;
		SheetName = SanitizeName(context.GetName());
		DataWriter = context.GetDataWriter();
		NameIndex = new Hashtable();
		ColumnNameIndex = new Hashtable();
		// The id is taken before Add and the name after it, so both use the same number: with 3
		// descriptors already in the book, the id is 4 and the name is "FormatStyle_4".
		DefaultColumn = new ColumnDescriptor(DataWriter, book.ColumnDescriptors.Count + 1);
		book.ColumnDescriptors.Add(DefaultColumn);
		DefaultColumn.Name = "FormatStyle_" + Book.ColumnDescriptors.Count;
		DefaultName = new DefinedName2(DataWriter, book.DefinedNames.Count + 1);
		book.DefinedNames.Add(DefaultName);
		DefaultName.Name = "Font_" + book.DefinedNames.Count;
		NamePrefix = "Workbook_";
		// Writes the sanitized name back, so the context and SheetName agree.
		context.SetName(SheetName);
	}

	/// <summary>
	/// Replaces every ASCII punctuation character in the ranges below with '_', while letters,
	/// digits, '_' and spaces are kept. For example, "Q1-Sales/East" becomes "Q1_Sales_East".
	/// </summary>
	private string SanitizeName(string name)
	{
		char[] chars = name.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			char ch = chars[i];
			if ((ch >= '!' && ch <= '/') || (ch >= ':' && ch <= '@') || (ch >= '[' && ch <= '^') || ch == '`' || (ch >= '{' && ch <= '~'))
			{
				chars[i] = '_';
			}
		}
		return new string(chars);
	}

	internal string GetEntryName(int key)
	{
		object obj = ColumnNameIndex[key];
		if (obj == null)
		{
			return DefaultColumn.Name;
		}
		return (string)obj;
	}

	internal string LookupName(int key)
	{
		object obj = NameIndex[key];
		if (obj != null)
		{
			return (string)obj;
		}
		return DefaultName.Name;
	}

	/// <summary>
	/// The order matters: the name tables and spans must be filled before the global and book
	/// records that may use them are written.
	/// </summary>
	internal void BuildReferences(BookModel book)
	{
		LoadShapes(DataWriter.GetCellStore());
		LoadNames(DataWriter.Cells);
		BuildSpans();
		BuildRangeBuckets();
		WriteGlobals();
		WriteBookRecords(book);
	}

	/// <summary>
	/// Each track gets a height of Beats() divided by 72.0. Tracks matching DefaultColumn are
	/// skipped and resolve to it through GetEntryName. Otherwise the first matching book descriptor
	/// is reused, or a new one is added. Hashtable.Add throws if a channel repeats among tracks
	/// that are not skipped.
	/// </summary>
	internal void LoadShapes(CellRunList rows)
	{
		foreach (Track track in rows)
		{
			double height = track.Beats() / 72.0;
			if (DefaultColumn.Matches(track, height))
			{
				continue;
			}
			bool found = false;
			int index = 0;
			// This scan also visits DefaultColumn and descriptors from other sheets, since all
			// live in the book list.
			while (index < Book.ColumnDescriptors.Count)
			{
				ColumnDescriptor existing = (ColumnDescriptor)Book.ColumnDescriptors[index];
				if (existing.Matches(track, height))
				{
					ColumnNameIndex.Add(track.channel, existing.Name);
					found = true;
					break;
				}
				index++;
			}
			if (found)
			{
				continue;
			}
			ColumnDescriptor descriptor = new ColumnDescriptor(track, height);
			Book.ColumnDescriptors.Add(descriptor);
			// Named after Add, so the suffix equals the new list count.
			descriptor.Name = "StyleFormat_" + Book.ColumnDescriptors.Count;
			ColumnNameIndex.Add(track.channel, descriptor.Name);
		}
	}

	internal void LoadNames(RecordTable3 cells)
	{
		foreach (Cell cell in cells)
		{
			// Checked before the default-name test, so hidden cells are counted even when they
			// match DefaultName.
			if (!HasHiddenCells && cell.IsHidden())
			{
				HasHiddenCells = true;
			}
			// Same reuse scheme as LoadShapes, keyed by cell index and compared with that cell's
			// column width in inches.
			if (DefaultName.Matches(cell, DataWriter.GetColumnWidthInches(cell.GetIndex())))
			{
				continue;
			}
			bool found = false;
			int index = 0;
			while (index < Book.DefinedNames.Count)
			{
				DefinedName2 existing = (DefinedName2)Book.DefinedNames[index];
				if (existing.Matches(cell, DataWriter.GetColumnWidthInches(cell.GetIndex())))
				{
					NameIndex.Add(cell.GetIndex(), existing.Name);
					found = true;
					break;
				}
				index++;
			}
			if (found)
			{
				continue;
			}
			DefinedName2 definedName = new DefinedName2(cell, DataWriter.GetColumnWidthInches(cell.GetIndex()));
			Book.DefinedNames.Add(definedName);
			definedName.Name = "Font_" + Book.DefinedNames.Count;
			NameIndex.Add(cell.GetIndex(), definedName.Name);
		}
	}

	/// <summary>
	/// Each pending range gets a style from two lookups, one for (StartRow, EndRow) and one for
	/// (StartColumn, EndColumn), and a result of -1 is replaced by 15. When the two styles differ,
	/// the span takes the style of whichever side has a text body. When both sides have one, a new
	/// style copies the first and takes the right and bottom edges from the last.
	/// </summary>
	private void BuildSpans()
	{
		ArrayList ranges = DataWriter.GetPendingCells();
		SpanList = new ArrayList(ranges.Count);
		Workbook2 workbook = Book.Container.GetWorkbook();
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange7 range = (CellRange7)ranges[i];
			ColumnSpan span = new ColumnSpan(range);
			SpanList.Add(span);
			int firstStyle = DataWriter.ResolveRowCount(range.StartRow, range.EndRow);
			if (firstStyle == -1)
			{
				firstStyle = 15;
			}
			int lastStyle = firstStyle;
			// The second lookup runs only when the two pairs differ. Otherwise both styles are
			// equal and the span takes it directly.
			if (range.StartRow != range.StartColumn || range.EndRow != range.EndColumn)
			{
				lastStyle = DataWriter.ResolveRowCount(range.StartColumn, range.EndColumn);
				if (lastStyle == -1)
				{
					lastStyle = 15;
				}
			}
			if (firstStyle == lastStyle)
			{
				span.StyleIndex = lastStyle;
				continue;
			}
			SheetShape firstShape = Book.Container.GetWorkbook().GetStyle(firstStyle);
			SheetShape lastShape = Book.Container.GetWorkbook().GetStyle(lastStyle);
			if (firstShape.HasTextBody())
			{
				if (lastShape.HasTextBody())
				{
					SheetShape merged = new SheetShape(workbook);
					merged.CopyFrom(firstShape);
					merged.TextBody()[BorderEdge.Right].CopyFrom(lastShape.TextBody()[BorderEdge.Right]);
					merged.TextBody()[BorderEdge.Bottom].CopyFrom(lastShape.TextBody()[BorderEdge.Bottom]);
					// AddStyle's return value becomes the span's index, so each merge adds a new
					// workbook style.
					span.StyleIndex = workbook.AddStyle(merged);
				}
				else
				{
					span.StyleIndex = firstStyle;
				}
			}
			else if (lastShape.HasTextBody())
			{
				span.StyleIndex = lastStyle;
			}
		}
	}

	/// <summary>
	/// Parses the three header and three footer sections, and the even-page ones only when
	/// DifferentOddEven is set. Fonts are merged only if some section parsed to something.
	/// </summary>
	internal void BuildRangeBuckets()
	{
		string sectionPrefix = "P_";
		PageSetup2 pageSetup = Context.PageSetup;
		StoreHeaderSection(pageSetup.GetHeader(0), 0, sectionPrefix);
		StoreHeaderSection(pageSetup.GetHeader(1), 1, sectionPrefix);
		StoreHeaderSection(pageSetup.GetHeader(2), 2, sectionPrefix);
		StoreFooterSection(pageSetup.GetFooter(0), 0, sectionPrefix);
		StoreFooterSection(pageSetup.GetFooter(1), 1, sectionPrefix);
		StoreFooterSection(pageSetup.GetFooter(2), 2, sectionPrefix);
		if (HeaderSections != null || FooterSections != null)
		{
			ArrayList fonts = Book.Fonts;
			// An empty font list is seeded with the workbook default at index 1, so section fonts
			// start at 2 unless they equal it.
			if (fonts.Count == 0)
			{
				FontFormat defaultFont = new FontFormat(Context.GetWorkbook(), null, false);
				defaultFont.CopyFrom(Context.GetWorkbook().GetDefaultFont());
				defaultFont.FontIndex(1);
				fonts.Add(defaultFont);
			}
			if (HeaderSections != null)
			{
				MergeSectionFonts(fonts, HeaderSections);
			}
			if (FooterSections != null)
			{
				MergeSectionFonts(fonts, FooterSections);
			}
		}
		HasAltHeaderFooter = pageSetup.DifferentOddEven();
		if (!HasAltHeaderFooter)
		{
			return;
		}
		StoreAltHeaderSection(pageSetup.GetEvenPageHeader(0), 0, sectionPrefix);
		StoreAltHeaderSection(pageSetup.GetEvenPageHeader(1), 1, sectionPrefix);
		StoreAltHeaderSection(pageSetup.GetEvenPageHeader(2), 2, sectionPrefix);
		StoreAltFooterSection(pageSetup.GetEvenPageFooter(0), 0, sectionPrefix);
		StoreAltFooterSection(pageSetup.GetEvenPageFooter(1), 1, sectionPrefix);
		StoreAltFooterSection(pageSetup.GetEvenPageFooter(2), 2, sectionPrefix);
		if (AltHeaderSections != null || AltFooterSections != null)
		{
			ArrayList fonts = Book.Fonts;
			if (fonts.Count == 0)
			{
				FontFormat defaultFont = new FontFormat(Context.GetWorkbook(), null, false);
				defaultFont.CopyFrom(Context.GetWorkbook().GetDefaultFont());
				defaultFont.FontIndex(1);
				fonts.Add(defaultFont);
			}
			if (AltHeaderSections != null)
			{
				MergeSectionFonts(fonts, AltHeaderSections);
			}
			if (AltFooterSections != null)
			{
				MergeSectionFonts(fonts, AltFooterSections);
			}
		}
	}

	/// <summary>
	/// Font indices are 1-based positions in the font list. A font equal to fonts[0] gets 1, and an
	/// unmatched one is appended: with 2 fonts in the list, it becomes the third and gets 3. Values
	/// without a font are skipped.
	/// </summary>
	private void MergeSectionFonts(ArrayList fonts, ArrayList[] sections)
	{
		for (int i = 0; i < sections.Length; i++)
		{
			ArrayList section = sections[i];
			if (section == null)
			{
				continue;
			}
			for (int j = 0; j < section.Count; j++)
			{
				CellValue3 value = (CellValue3)section[j];
				if (value.GetFont() == null)
				{
					continue;
				}
				bool found = false;
				for (int k = 0; k < fonts.Count; k++)
				{
					FontFormat font = (FontFormat)fonts[k];
					if (font.IsSameFont(value.GetFont()))
					{
						value.GetFont().FontIndex(k + 1);
						found = true;
						break;
					}
				}
				if (!found)
				{
					fonts.Add(value.GetFont());
					value.GetFont().FontIndex(fonts.Count);
				}
			}
		}
	}

	private void StoreHeaderSection(string text, int index, string prefix)
	{
		// Null and empty text both leave the slot unset.
		if (text == null || !(text != ""))
		{
			return;
		}
		if (text.StartsWith(prefix))
		{
			// Drops the prefix. Substring(2) matches the length of the "P_" prefix passed in, so
			// "P_Page &P" becomes "Page &P".
			text = text.Substring(2);
		}
		// A null or empty parse result leaves HeaderSections unchanged, so a section that parses
		// to nothing never creates the array.
		ArrayList parts = CellValue3.ParseSections(Context.GetBookContext(), text);
		if (parts == null || parts.Count == 0)
		{
			return;
		}
		if (HeaderSections == null)
		{
			HeaderSections = new ArrayList[3];
		}
		HeaderSections[index] = parts;
	}

	private void StoreFooterSection(string text, int index, string prefix)
	{
		if (text == null || !(text != ""))
		{
			return;
		}
		if (text.StartsWith(prefix))
		{
			text = text.Substring(2);
		}
		ArrayList parts = CellValue3.ParseSections(Context.GetBookContext(), text);
		if (parts == null || parts.Count == 0)
		{
			return;
		}
		if (FooterSections == null)
		{
			FooterSections = new ArrayList[3];
		}
		FooterSections[index] = parts;
	}

	private void StoreAltHeaderSection(string text, int index, string prefix)
	{
		if (text == null || !(text != ""))
		{
			return;
		}
		if (text.StartsWith(prefix))
		{
			text = text.Substring(2);
		}
		ArrayList parts = CellValue3.ParseSections(Context.GetBookContext(), text);
		if (parts == null || parts.Count == 0)
		{
			return;
		}
		if (AltHeaderSections == null)
		{
			AltHeaderSections = new ArrayList[3];
		}
		AltHeaderSections[index] = parts;
	}

	private void StoreAltFooterSection(string text, int index, string prefix)
	{
		if (text == null || !(text != ""))
		{
			return;
		}
		if (text.StartsWith(prefix))
		{
			text = text.Substring(2);
		}
		ArrayList parts = CellValue3.ParseSections(Context.GetBookContext(), text);
		if (parts == null || parts.Count == 0)
		{
			return;
		}
		if (AltFooterSections == null)
		{
			AltFooterSections = new ArrayList[3];
		}
		AltFooterSections[index] = parts;
	}

	/// <summary>
	/// Returns and removes every pending entry at this exact cell, or null when none match, rather
	/// than an empty list.
	/// </summary>
	internal ArrayList TakePendingSpans(int row, int column)
	{
		if (PendingEntries == null || PendingEntries.Count == 0)
		{
			return null;
		}
		ArrayList result = new ArrayList();
		for (int i = 0; i < PendingEntries.Count; i++)
		{
			CellEntry3 entry = (CellEntry3)PendingEntries[i];
			if (entry.Row != row || entry.Column != column)
			{
				continue;
			}
			result.Add(entry);
			// The i-- keeps the element that shifted into slot i from being skipped.
			PendingEntries.RemoveAt(i--);
		}
		if (result.Count == 0)
		{
			return null;
		}
		return result;
	}

	/// <summary>
	/// Returns the first span whose rows include row and whose columns include column, or null.
	/// Spans that end above row are removed, so a later call with a smaller row cannot find them.
	/// </summary>
	internal ColumnSpan FindSpan(int row, int column)
	{
		for (int i = 0; i < SpanList.Count; i++)
		{
			ColumnSpan span = (ColumnSpan)SpanList[i];
			if (span.LastRow < row)
			{
				SpanList.RemoveAt(i--);
				continue;
			}
			if (row < span.FirstRow)
			{
				continue;
			}
			if (column < span.FirstColumn || column > span.LastColumn)
			{
				continue;
			}
			return span;
		}
		return null;
	}

	/// <summary>
	/// Collects spans that start exactly on row and overlap the column range. The loop stops at the
	/// first span starting below row, so spans after it are not examined.
	/// </summary>
	internal ArrayList FindSpansInRange(int row, int firstColumn, int lastColumn)
	{
		ArrayList result = new ArrayList();
		for (int i = 0; i < SpanList.Count; i++)
		{
			ColumnSpan span = (ColumnSpan)SpanList[i];
			if (span.LastRow < row)
			{
				SpanList.RemoveAt(i--);
				continue;
			}
			if (span.FirstRow < row)
			{
				continue;
			}
			if (span.FirstRow > row)
			{
				break;
			}
			if (lastColumn < span.FirstColumn || span.LastColumn < firstColumn)
			{
				continue;
			}
			result.Add(span);
		}
		return result;
	}

	/// <summary>
	/// Spans ending above row are removed here too, as in FindSpan.
	/// </summary>
	internal bool HasSpanAt(int row, int column)
	{
		for (int i = 0; i < SpanList.Count; i++)
		{
			ColumnSpan span = (ColumnSpan)SpanList[i];
			if (span.LastRow < row)
			{
				SpanList.RemoveAt(i--);
				continue;
			}
			if (span.FirstRow < row || column < span.FirstRow)
			{
				continue;
			}
			return true;
		}
		return false;
	}
}
