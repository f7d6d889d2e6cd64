/*
 * Turns cell formatting into entries for an ICellRecordWriter. The row paths scan a list of cell
 * formats or property bags and group consecutive rows that share one property value into half-open
 * [start, end) runs. The cell path merges the flags of attributes that share a value. WriteEntries
 * sorts the entries when a comparer is given, by default one shared SortComparer, and passes each
 * to writer.WriteEntry.
 */
using System.Collections;
using WelriTec;
using WelriTec.Formatting;

internal class TableSorter
{
	private static readonly IComparer defaultComparer;

	private TableSorter()
	{
	}

	internal static void SortTableRows(CellList cells, int key, StatusCode status, ICellRecordWriter writer)
	{
		// No comparer is passed, so the runs reach the writer in row order.
		WriteEntries(CollectRuns((ArrayList)cells, key), status, writer, null);
	}

	internal static void SortCellAttributes(WordAttrCollection attributes, StatusCode status, ICellRecordWriter writer)
	{
		SortCellEntries(attributes, status, writer, defaultComparer);
	}

	internal static void SortCellEntries(WordAttrCollection attributes, StatusCode status, ICellRecordWriter writer, IComparer comparer)
	{
		// Each entry spans 0 to 0 and carries every flag under which its value was found.
		Hashtable hashtable = CollectAttributes(attributes, status, writer);
		ArrayList arrayList = new ArrayList();
		foreach (object current in hashtable.Keys)
		{
			FormattingFlags flags = (FormattingFlags)hashtable[current];
			arrayList.Add(new CellSortEntry(0, 0, flags, current));
		}
		WriteEntries(arrayList, status, writer, comparer);
	}

	internal static void SortRows(CellList cells, StatusCode status, ICellRecordWriter writer)
	{
		SortRowEntries(cells, status, writer, defaultComparer);
	}

	internal static void SortRowEntries(CellList cells, StatusCode status, ICellRecordWriter writer, IComparer comparer)
	{
		ArrayList arrayList = new ArrayList();
		// usedFlags is the OR of every flag seen and bounds the key scan below; for example, flags
		// 1 and 4 give 5, so keys 0 through 5 are scanned, and key 5 picks up a value found under
		// both.
		FormattingFlags usedFlags = (FormattingFlags)0;
		int num = 0;
		while (num < cells.Count)
		{
			Hashtable hashtable = CollectAttributes((WordAttrCollection)cells.GetItem(num), status, writer);
			PropertyBag bag = new PropertyBag();
			foreach (object current in hashtable.Keys)
			{
				FormattingFlags flags = (FormattingFlags)hashtable[current];
				bag.Set((int)flags, current);
				usedFlags |= flags;
			}
			arrayList.Add(bag);
			num++;
		}
		ArrayList arrayList2 = new ArrayList();
		FormattingFlags key = (FormattingFlags)0;
		while ((int)key <= (int)usedFlags)
		{
			arrayList2.AddRange(CollectRuns(arrayList, (int)key));
			key = (FormattingFlags)((int)key + 1);
		}
		WriteEntries(arrayList2, status, writer, comparer);
	}

	private static void WriteEntries(ArrayList entries, StatusCode status, ICellRecordWriter writer, IComparer comparer)
	{
		if (comparer != null)
		{
			entries.Sort(comparer);
		}
		foreach (CellSortEntry entry in entries)
		{
			writer.WriteEntry(status, entry.GetStart(), entry.GetEnd(), entry.GetFlags(), entry.GetValue());
		}
	}

	private static ArrayList CollectRuns(ArrayList rows, int key)
	{
		ArrayList arrayList = new ArrayList();
		// rows must not be empty, because the first row seeds the current run.
		object x = ToPropertyBag(rows[0]).Get(key);
		// For key 3010, a CellFormat with a non-zero TwipCellWidth uses that width divided by 20,
		// which turns twips into points.
		if (key == 3010 && (rows[0] as CellFormat).TwipCellWidth != 0)
		{
			x = (rows[0] as CellFormat).TwipCellWidth / 20f;
		}
		int num = 0;
		int i = 1;
		while (i < rows.Count)
		{
			object y = ToPropertyBag(rows[i]).Get(key);
			if (key == 3010 && (rows[i] as CellFormat).TwipCellWidth != 0)
			{
				y = (rows[i] as CellFormat).TwipCellWidth / 20f;
			}
			// Example: the values A, A, B, null, B give the runs (0,2,A), (2,3,B) and (4,5,B), and
			// the null run from 3 to 4 is dropped.
			if (!object.Equals(x, y))
			{
				if (x != null)
				{
					arrayList.Add(new CellSortEntry(num, i, (FormattingFlags)key, x));
				}
				x = y;
				num = i;
			}
			i++;
		}
		if (x != null)
		{
			arrayList.Add(new CellSortEntry(num, rows.Count, (FormattingFlags)key, x));
		}
		return arrayList;
	}

	/// <summary>
	/// A CellFormat is copied into a fresh bag under fixed numeric keys; anything else is returned
	/// as a PropertyBag, or as null if it is not one.
	/// </summary>
	private static PropertyBag ToPropertyBag(object source)
	{
		PropertyBag bag = new PropertyBag();
		if (source is CellFormat)
		{
			CellFormat cellFormat = source as CellFormat;
			bag.Set(6, cellFormat.CellScaling);
			bag.Set(3014, (WidthType)cellFormat.WidthUnit);
			bag.Set(3012, cellFormat.CellWidth);
			bag.Set(3040, cellFormat.HorizontalMerge);
			bag.Set(3030, cellFormat.VerticalMerge);
			bag.Set(1, cellFormat.Borders);
			bag.Set(3170, cellFormat.Shading);
			bag.Set(2, cellFormat.Paddings);
			bag.Set(3180, cellFormat.TextWrap);
			bag.Set(3220, cellFormat.HideMark);
			bag.Set(3190, cellFormat.FitText);
			bag.Set(3050, cellFormat.TextDirection);
			bag.Set(3060, cellFormat.VerticalAlignment);
			bag.Set(10010, cellFormat.FormatRevision);
			return bag;
		}
		return source as PropertyBag;
	}

	private static Hashtable CollectAttributes(WordAttrCollection attributes, StatusCode status, ICellRecordWriter writer)
	{
		Hashtable hashtable = new Hashtable();
		// Four flags are queried, and the writer maps each one to an attribute key for the given
		// status.
		AddAttribute(hashtable, attributes, status, (FormattingFlags)2, writer);
		AddAttribute(hashtable, attributes, status, (FormattingFlags)8, writer);
		AddAttribute(hashtable, attributes, status, (FormattingFlags)1, writer);
		AddAttribute(hashtable, attributes, status, (FormattingFlags)4, writer);
		return hashtable;
	}

	private static void AddAttribute(Hashtable table, WordAttrCollection attributes, StatusCode status, FormattingFlags flags, ICellRecordWriter writer)
	{
		int key = writer.GetAttributeKey(status, flags);
		object value = attributes.GetAttr(key);
		// When SamePaddingsAsTable is set on a CellFormat, the values for keys 3070, 3080, 3090
		// and 3100 count as absent and are never emitted.
		if (attributes is CellFormat && (attributes as CellFormat).SamePaddingsAsTable)
		{
			switch (key)
			{
			case 3070:
			case 3080:
			case 3090:
			case 3100:
				value = null;
				break;
			}
		}
		if (value == null)
		{
			return;
		}
		// A value already found under another flag keeps a single entry whose flags are ORed
		// together; for example, 2 and then 8 gives 10.
		object existing = table[value];
		if (existing != null)
		{
			flags |= (FormattingFlags)existing;
		}
		table[value] = flags;
	}

	static TableSorter()
	{
		defaultComparer = new SortComparer();
	}
}
