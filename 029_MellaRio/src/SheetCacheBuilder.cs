/*
 * Collects per-sheet lookup data for a sheet exporter and shares some of it with the exporter's
 * lists. Row-style and column-style records are matched against the exporter's shared Merges and
 * RowGroups lists. A record that matches nothing is appended and named from a prefix plus its
 * 1-based list position. Header and footer text is parsed into run lists, and their fonts are
 * registered in Exporter.Pending. Cell regions become fragments with a resolved format index, and
 * drawings that are not comments are kept for lookup by anchor. The constructor must run before
 * BuildCaches, and the fragment lookups discard fragments lying left of the queried x, so they
 * expect x to be queried in ascending order.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetCacheBuilder
{
	/// <summary>
	/// Fallback returned by GetPageName for any channel not recorded in PageNames; the constructor
	/// registers it in exporter.Merges.
	/// </summary>
	internal ColumnSettings DefaultRowTable;

	/// <summary>
	/// Fallback returned by GetTableName for any code not recorded in TableNames; the constructor
	/// registers it in exporter.RowGroups.
	/// </summary>
	internal CellRecord2 DefaultColumnTable;

	internal ColumnSettings RowTable;

	internal CellRecord2 ColumnTable;

	internal ArrayList RowNames;

	internal ArrayList ColumnNames;

	/// <summary>
	/// Maps item codes to shared record names, filled by CacheTableNames; Hashtable.Add throws on a
	/// repeated key, so each code may be added only once.
	/// </summary>
	internal Hashtable TableNames;

	/// <summary>
	/// Maps track channels to shared settings names, filled by CacheItemNames under the same
	/// one-add-per-key rule.
	/// </summary>
	internal Hashtable PageNames;

	internal Worksheet2 Sheet;

	internal Allocator SheetAllocator;

	internal SheetExporter Exporter;

	internal string SheetName;

	internal string DefaultPrefix;

	/// <summary>
	/// One RectangleBounds per allocator node, in node order; the Find and Has methods remove
	/// entries from it as x advances.
	/// </summary>
	internal ArrayList Fragments;

	/// <summary>
	/// Becomes true once any entry reports a valid handle and is never reset.
	/// </summary>
	internal bool HasValidHandle;

	internal bool HasAlternateHeaders;

	/// <summary>
	/// Each of these four arrays holds three slots, one per section index 0 to 2; the array stays
	/// null until some section parses to at least one run.
	/// </summary>
	internal ArrayList[] AlternateHeaderRuns;

	internal ArrayList[] AlternateFooterRuns;

	internal ArrayList[] HeaderRuns;

	internal ArrayList[] FooterRuns;

	/// <summary>
	/// Stays null when the sheet has no sorting entries; TakeRecords removes items as they are
	/// handed out.
	/// </summary>
	internal ArrayList Drawings;

	internal SheetCacheBuilder(SheetExporter exporter, Worksheet2 sheet)
	{
		// The same key is used for both default names and DefaultPrefix, so all three start with
		// the same text.
		int num = 4;
		Exporter = exporter;
		Sheet = sheet;
		SheetName = SanitizeName(sheet.SheetName());
		SheetAllocator = sheet.Context();
		TableNames = new Hashtable();
		PageNames = new Hashtable();
		// The id is Count + 1, the 1-based position the entry gets after the Add that follows.
		DefaultRowTable = new ColumnSettings(SheetAllocator, exporter.Merges.Count + 1);
		exporter.Merges.Add(DefaultRowTable);
		// The name uses Count after the Add; if Merges held 2 entries, the id is 3 and the name is
		// the prefix followed by "3".
		DefaultRowTable.Name(string.Concat(RecordTableEnumerator.GetString("", num), Exporter.Merges.Count));
		DefaultColumnTable = new CellRecord2(SheetAllocator, exporter.RowGroups.Count + 1);
		exporter.RowGroups.Add(DefaultColumnTable);
		DefaultColumnTable.Text = string.Concat(RecordTableEnumerator.GetString("", num), exporter.RowGroups.Count);
		DefaultPrefix = RecordTableEnumerator.GetString("", num);
		sheet.SetName(SheetName);
	}

	/// <summary>
	/// Replaces each listed ASCII punctuation character with an underscore and keeps letters,
	/// digits, spaces and underscores; "Sales (East)" becomes "Sales _East_". An empty name stays
	/// empty.
	/// </summary>
	private string SanitizeName(string name)
	{
		char[] chars = name.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			switch (chars[i])
			{
			case '!':
			case '"':
			case '#':
			case '$':
			case '%':
			case '&':
			case '\'':
			case '(':
			case ')':
			case '*':
			case '+':
			case ',':
			case '-':
			case '.':
			case '/':
			case ':':
			case ';':
			case '<':
			case '=':
			case '>':
			case '?':
			case '@':
			case '[':
			case '\\':
			case ']':
			case '^':
			case '`':
			case '{':
			case '|':
			case '}':
			case '~':
				chars[i] = '_';
				break;
			}
		}
		return new string(chars);
	}

	internal string GetPageName(int index)
	{
		object obj = PageNames[index];
		if (obj != null)
		{
			return (string)obj;
		}
		// Covers channels whose track matched the default settings in CacheItemNames and so were
		// never added.
		return DefaultRowTable.Name();
	}

	internal string GetTableName(int index)
	{
		object obj = TableNames[index];
		if (obj != null)
		{
			return (string)obj;
		}
		return DefaultColumnTable.Text;
	}

	/// <summary>
	/// The order matters. Names are cached first so the exporter's list counts, and with them the
	/// generated names, reflect these entries before BuildAxisCaches appends RowTable and
	/// ColumnTable. Fragments and drawings must exist before FindFragment, FindFragments,
	/// HasFragment and TakeRecords are called.
	/// </summary>
	internal void BuildCaches(SheetExporter exporter)
	{
		CacheItemNames(SheetAllocator.Cells());
		CacheTableNames(SheetAllocator.FormatTable());
		BuildFragments();
		BuildIndexTables();
		CollectDrawings();
		BuildAxisCaches(exporter);
	}

	internal void BuildAxisCaches(SheetExporter exporter)
	{
		// RowTable is created and added to Merges only when Calculator has entries. RowNames skips
		// null entries, so its positions can drift from Calculator's positions when nulls occur.
		if (Sheet.Calculator() != null && Sheet.Calculator().Count > 0)
		{
			RowTable = new ColumnSettings(SheetAllocator, exporter.Merges.Count + 1);
			RowTable.Style(CellFormat9.Custom);
			exporter.Merges.Add(RowTable);
			int count = Sheet.Calculator().Count;
			RowNames = new ArrayList();
			for (int i = 0; i < count; i++)
			{
				ColorAdjustment adjustment = Sheet.Calculator()[i];
				if (adjustment != null)
				{
					RowNames.Add(adjustment.BaseValue);
				}
			}
		}
		// Same pattern as above, for column ranges, ColumnTable and RowGroups.
		if (Sheet.Styles2() != null && Sheet.Styles2().Count > 0)
		{
			ColumnTable = new CellRecord2(SheetAllocator, exporter.RowGroups.Count + 1);
			ColumnTable.Style = CellFormat9.Custom;
			exporter.RowGroups.Add(ColumnTable);
			int count2 = Sheet.Styles2().Count;
			ColumnNames = new ArrayList();
			for (int j = 0; j < count2; j++)
			{
				ColumnRange range = Sheet.Styles2()[j];
				if (range != null)
				{
					ColumnNames.Add(range.GetStart());
				}
			}
		}
	}

	internal void CacheItemNames(CellRunList runs)
	{
		int num = 14;
		foreach (Track item in runs)
		{
			// The ratio is used only for matching; for example, Beats of 144 gives 2.0.
			double num2 = item.Beats() / 72.0;
			if (DefaultRowTable.IsMatch(item, num2))
			{
				continue;
			}
			bool flag = false;
			// The first matching entry in the shared list wins, so tracks from different sheets
			// that match the same settings share one name.
			for (int i = 0; i < Exporter.Merges.Count; i++)
			{
				ColumnSettings settings = (ColumnSettings)Exporter.Merges[i];
				if (settings.IsMatch(item, num2))
				{
					PageNames.Add(item.channel, settings.Name());
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				// The new settings are named after their 1-based position following the Add, so
				// names stay unique as long as Merges only grows.
				ColumnSettings settings2 = new ColumnSettings(item, num2);
				Exporter.Merges.Add(settings2);
				settings2.Name(RecordTableEnumerator.GetString("", num) + Exporter.Merges.Count);
				PageNames.Add(item.channel, settings2.Name());
			}
		}
	}

	internal void CacheTableNames(EntryList3 entries)
	{
		int num = 15;
		foreach (AttributeValue item in entries)
		{
			// Recorded for every entry, including entries that go on to match the default.
			if (!HasValidHandle && item.IsHandleValid())
			{
				HasValidHandle = true;
			}
			if (DefaultColumnTable.MatchesContext(item, SheetAllocator.GetColumnWidthInches(item.GetCode())))
			{
				continue;
			}
			bool flag = false;
			for (int i = 0; i < Exporter.RowGroups.Count; i++)
			{
				CellRecord2 record = (CellRecord2)Exporter.RowGroups[i];
				if (record.MatchesContext(item, SheetAllocator.GetColumnWidthInches(item.GetCode())))
				{
					TableNames.Add(item.GetCode(), record.Text);
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				// Unmatched entries become new shared records, named after their 1-based position
				// in RowGroups just as in CacheItemNames.
				CellRecord2 record2 = new CellRecord2(item, SheetAllocator.GetColumnWidthInches(item.GetCode()));
				Exporter.RowGroups.Add(record2);
				record2.Text = RecordTableEnumerator.GetString("", num) + Exporter.RowGroups.Count;
				TableNames.Add(item.GetCode(), record2.Text);
			}
		}
	}

	private void BuildFragments()
	{
		ArrayList arrayList = SheetAllocator.GetNodes();
		Fragments = new ArrayList(arrayList.Count);
		WorkbookContext context = Exporter.Workbook.GetContext();
		for (int i = 0; i < arrayList.Count; i++)
		{
			RangeBounds bounds = (RangeBounds)arrayList[i];
			RectangleBounds item = new RectangleBounds(bounds);
			Fragments.Add(item);
			// The format index is read at the node's first corner and, for multi-cell nodes, at
			// its last corner, with -1 replaced by 15. For a single-cell node, both values are the
			// first-corner value.
			int num = SheetAllocator.GetNodeHeight(bounds.FirstX, bounds.FirstY);
			if (num == -1)
			{
				num = 15;
			}
			int num2 = num;
			if (bounds.FirstX != bounds.LastX || bounds.FirstY != bounds.LastY)
			{
				num2 = SheetAllocator.GetNodeHeight(bounds.LastX, bounds.LastY);
				if (num2 == -1)
				{
					num2 = 15;
				}
			}
			// When both corners agree, that index is used directly; when neither corner has an
			// annotation, FormatIndex keeps the value set by the RectangleBounds constructor.
			if (num == num2)
			{
				item.FormatIndex = num2;
				continue;
			}
			CellFormat7 first = Exporter.Workbook.GetContext().GetFormat(num);
			CellFormat7 last = Exporter.Workbook.GetContext().GetFormat(num2);
			if (first.HasAnnotation())
			{
				if (last.HasAnnotation())
				{
					// When both corners are annotated, the merged format copies the first corner's
					// format and takes only the right and bottom borders from the last corner. For
					// example, with indexes 20 and 31, the top and left borders come from 20, and
					// the new format's index is stored.
					CellFormat7 merged = new CellFormat7(context);
					merged.CopyFrom(first);
					merged.Annotation2().GetBorder(BorderEdge.Right).CopyFrom(last.Annotation2().GetBorder(BorderEdge.Right));
					merged.Annotation2().GetBorder(BorderEdge.Bottom).CopyFrom(last.Annotation2().GetBorder(BorderEdge.Bottom));
					item.FormatIndex = context.AddFormat(merged);
				}
				else
				{
					item.FormatIndex = num;
				}
			}
			else if (last.HasAnnotation())
			{
				item.FormatIndex = num2;
			}
		}
	}

	private void CollectDrawings()
	{
		if (Sheet.CurrentSorting() == null)
		{
			return;
		}
		if (Sheet.Sorting().Count == 0)
		{
			return;
		}
		Drawings = new ArrayList();
		for (int i = 0; i < Sheet.Sorting().Count; i++)
		{
			DrawingObject drawing = Sheet.Sorting()[i];
			// Drawings whose mode is Comment are left out; every other mode is wrapped in
			// SheetMetrics2.
			if (drawing.Mode() != ShapeKind.Comment)
			{
				Drawings.Add(new SheetMetrics2(drawing));
			}
		}
	}

	internal void BuildIndexTables()
	{
		PageSetup2 setup = Sheet.ActiveCell();
		string text = setup.GetHeader(0);
		ParseHeader(text, 0, RecordTableEnumerator.GetString("", 5));
		text = setup.GetHeader(1);
		ParseHeader(text, 1, RecordTableEnumerator.GetString("", 5));
		text = setup.GetHeader(2);
		ParseHeader(text, 2, RecordTableEnumerator.GetString("", 5));
		text = setup.GetFooter(0);
		ParseFooter(text, 0, RecordTableEnumerator.GetString("", 5));
		text = setup.GetFooter(1);
		ParseFooter(text, 1, RecordTableEnumerator.GetString("", 5));
		text = setup.GetFooter(2);
		ParseFooter(text, 2, RecordTableEnumerator.GetString("", 5));
		// If any section produced runs and Pending is empty, a copy of the sheet's default font is
		// added first with index 1, so registered fonts are numbered from 1.
		if (HeaderRuns != null || FooterRuns != null)
		{
			ArrayList arrayList = Exporter.Pending;
			if (arrayList.Count == 0)
			{
				FontInfo2 item = new FontInfo2(Sheet.Records(), null, false);
				item.CopyFrom(Sheet.Records().DefaultFont());
				item.Index(1);
				arrayList.Add(item);
			}
			if (HeaderRuns != null)
			{
				RegisterFonts(arrayList, HeaderRuns);
			}
			if (FooterRuns != null)
			{
				RegisterFonts(arrayList, FooterRuns);
			}
		}
		// Even-page sections are parsed only when odd and even pages differ. The seeding check
		// repeats because Pending can still be empty when only the alternate sections have runs.
		HasAlternateHeaders = setup.DifferentOddEven();
		if (!HasAlternateHeaders)
		{
			return;
		}
		text = setup.GetEvenPageHeader(0);
		ParseAlternateHeader(text, 0, RecordTableEnumerator.GetString("", 5));
		text = setup.GetEvenPageHeader(1);
		ParseAlternateHeader(text, 1, RecordTableEnumerator.GetString("", 5));
		text = setup.GetEvenPageHeader(2);
		ParseAlternateHeader(text, 2, RecordTableEnumerator.GetString("", 5));
		text = setup.GetEvenPageFooter(0);
		ParseAlternateFooter(text, 0, RecordTableEnumerator.GetString("", 5));
		text = setup.GetEvenPageFooter(1);
		ParseAlternateFooter(text, 1, RecordTableEnumerator.GetString("", 5));
		text = setup.GetEvenPageFooter(2);
		ParseAlternateFooter(text, 2, RecordTableEnumerator.GetString("", 5));
		if (AlternateHeaderRuns != null || AlternateFooterRuns != null)
		{
			ArrayList arrayList = Exporter.Pending;
			if (arrayList.Count == 0)
			{
				FontInfo2 item = new FontInfo2(Sheet.Records(), null, false);
				item.CopyFrom(Sheet.Records().DefaultFont());
				item.Index(1);
				arrayList.Add(item);
			}
			if (AlternateHeaderRuns != null)
			{
				RegisterFonts(arrayList, AlternateHeaderRuns);
			}
			if (AlternateFooterRuns != null)
			{
				RegisterFonts(arrayList, AlternateFooterRuns);
			}
		}
	}

	/// <summary>
	/// Each styled run gets the 1-based position of the first equivalent font in the list, or is
	/// appended and gets the new count. With only the default font present, a bold run is appended
	/// as 2, and a later equivalent run also gets 2. Runs with a null style and null section slots
	/// are skipped.
	/// </summary>
	private void RegisterFonts(ArrayList fonts, ArrayList[] runLists)
	{
		for (int i = 0; i < runLists.Length; i++)
		{
			ArrayList arrayList = runLists[i];
			if (arrayList == null)
			{
				continue;
			}
			for (int num = 0; num < arrayList.Count; num++)
			{
				RichTextRun run = (RichTextRun)arrayList[num];
				if (run.Style == null)
				{
					continue;
				}
				bool flag = false;
				for (int j = 0; j < fonts.Count; j++)
				{
					FontInfo2 font = (FontInfo2)fonts[j];
					if (font.IsEquivalentTo(run.Style))
					{
						run.Style.Index(j + 1);
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					fonts.Add(run.Style);
					run.Style.Index(fonts.Count);
				}
			}
		}
	}

	/// <summary>
	/// Null or empty text leaves the section unset. Text that starts with the prefix loses its
	/// first two characters before parsing.
	/// </summary>
	private void ParseHeader(string text, int section, string prefix)
	{
		if (text == null || text == "")
		{
			return;
		}
		if (text.StartsWith(prefix))
		{
			text = text.Substring(2);
		}
		ArrayList arrayList = RichTextRun.ParseRuns(Sheet.Document(), text);
		if (arrayList == null || arrayList.Count == 0)
		{
			return;
		}
		// The array is created lazily so that a null HeaderRuns tells BuildIndexTables that no
		// header section had runs.
		if (HeaderRuns == null)
		{
			HeaderRuns = new ArrayList[3];
		}
		HeaderRuns[section] = arrayList;
	}

	/// <summary>
	/// Same steps as ParseHeader, writing into FooterRuns.
	/// </summary>
	private void ParseFooter(string text, int section, string prefix)
	{
		if (text == null || text == "")
		{
			return;
		}
		if (text.StartsWith(prefix))
		{
			text = text.Substring(2);
		}
		ArrayList arrayList = RichTextRun.ParseRuns(Sheet.Document(), text);
		if (arrayList == null || arrayList.Count == 0)
		{
			return;
		}
		if (FooterRuns == null)
		{
			FooterRuns = new ArrayList[3];
		}
		FooterRuns[section] = arrayList;
	}

	/// <summary>
	/// Same steps as ParseHeader, writing into AlternateHeaderRuns for even pages.
	/// </summary>
	private void ParseAlternateHeader(string text, int section, string prefix)
	{
		if (text == null || text == "")
		{
			return;
		}
		if (text.StartsWith(prefix))
		{
			text = text.Substring(2);
		}
		ArrayList arrayList = RichTextRun.ParseRuns(Sheet.Document(), text);
		if (arrayList == null || arrayList.Count == 0)
		{
			return;
		}
		if (AlternateHeaderRuns == null)
		{
			AlternateHeaderRuns = new ArrayList[3];
		}
		AlternateHeaderRuns[section] = arrayList;
	}

	/// <summary>
	/// Same steps as ParseHeader, writing into AlternateFooterRuns for even pages.
	/// </summary>
	private void ParseAlternateFooter(string text, int section, string prefix)
	{
		if (text == null || text == "")
		{
			return;
		}
		if (text.StartsWith(prefix))
		{
			text = text.Substring(2);
		}
		ArrayList arrayList = RichTextRun.ParseRuns(Sheet.Document(), text);
		if (arrayList == null || arrayList.Count == 0)
		{
			return;
		}
		if (AlternateFooterRuns == null)
		{
			AlternateFooterRuns = new ArrayList[3];
		}
		AlternateFooterRuns[section] = arrayList;
	}

	/// <summary>
	/// Returns null unless the sheet has sorting entries. Otherwise it returns the first row entry
	/// whose Span and Width both equal the arguments, or null if none does.
	/// </summary>
	internal CellEntry2 FindEntry(int span, int width)
	{
		if (Sheet.CurrentSorting() == null)
		{
			return null;
		}
		if (Sheet.Sorting().Count == 0)
		{
			return null;
		}
		for (int i = 0; i < Sheet.Rows().Count; i++)
		{
			CellEntry2 entry = Sheet.Rows().GetItem(i);
			if (entry.Span == span && entry.Width == width)
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the drawings anchored exactly at row and column and removes them, so each drawing is
	/// returned at most once. The i-- keeps the loop from skipping the item that shifts into the
	/// removed slot. When nothing matches, the result is null rather than an empty list.
	/// </summary>
	internal ArrayList TakeRecords(int row, int column)
	{
		if (Drawings == null || Drawings.Count == 0)
		{
			return null;
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < Drawings.Count; i++)
		{
			SheetMetrics2 metrics = (SheetMetrics2)Drawings[i];
			if (metrics.FirstRow != row || metrics.FirstColumn != column)
			{
				continue;
			}
			arrayList.Add(metrics);
			Drawings.RemoveAt(i--);
		}
		if (arrayList.Count == 0)
		{
			return null;
		}
		return arrayList;
	}

	/// <summary>
	/// Fragments ending before x are removed for good, so a later query with a smaller x will not
	/// find them. Bounds are inclusive: a fragment spanning Left 2 to 4 and Top 0 to 3 is found at
	/// (3, 3) and removed by a query at x = 5.
	/// </summary>
	internal RectangleBounds FindFragment(int x, int y)
	{
		for (int i = 0; i < Fragments.Count; i++)
		{
			RectangleBounds bounds = (RectangleBounds)Fragments[i];
			if (bounds.Right < x)
			{
				Fragments.RemoveAt(i--);
				continue;
			}
			if (x >= bounds.Left && x <= bounds.Right && y >= bounds.Top && y <= bounds.Bottom)
			{
				return bounds;
			}
		}
		return null;
	}

	/// <summary>
	/// Prunes like FindFragment, skips fragments starting before x, and stops at the first fragment
	/// starting after x, so it relies on Fragments being ordered by Left. It collects fragments
	/// starting exactly at x whose inclusive vertical range overlaps minY to maxY.
	/// </summary>
	internal ArrayList FindFragments(int x, int minY, int maxY)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < Fragments.Count; i++)
		{
			RectangleBounds bounds = (RectangleBounds)Fragments[i];
			if (bounds.Right < x)
			{
				Fragments.RemoveAt(i--);
				continue;
			}
			if (bounds.Left < x)
			{
				continue;
			}
			if (bounds.Left > x)
			{
				break;
			}
			if (maxY < bounds.Top || bounds.Bottom < minY)
			{
				continue;
			}
			arrayList.Add(bounds);
		}
		return arrayList;
	}

	/// <summary>
	/// Prunes like FindFragment and returns true at the first remaining fragment that passes the
	/// test below; it returns false once the list is exhausted.
	/// </summary>
	internal bool HasFragment(int x, int y)
	{
		for (int i = 0; i < Fragments.Count; i++)
		{
			RectangleBounds bounds = (RectangleBounds)Fragments[i];
			if (bounds.Right < x)
			{
				Fragments.RemoveAt(i--);
				continue;
			}
			if (bounds.Left >= x && y >= bounds.Left)
			{
				return true;
			}
		}
		return false;
	}
}
