/*
 * Keeps a workbook's table of number formats, indexed both by numeric index and by format text,
 * and turns it into FormatRecord lists for writing. Entries come in through AddRecord, AddEntry
 * and FillDefaultRecords, and all of them pass through Register so the two lookups stay in step.
 * GetOrAddIndex gives existing text its index, or creates a record at the next index above
 * firstCustomIndex. MapIndexes and MapIndexesFrom use it to carry another table's indexes into
 * this one. InitializeRules must run before ExpandFormat, SelectDateFormat or MatchStandardFormat,
 * because they read groups of indexes from formatGroups and need those indexes to be present in
 * formatsByIndex.
 */
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// The Item default member lets callers index the table directly; reads go through GetByIndex and
/// GetByName, which throw on absent keys only as far as the underlying collections do.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class FormatTable : XlsObject
{
	public const string DecimalSeparator = ".";

	public const string ThousandSeparator = ",";

	public const string PercentSign = "%";

	public const string DateSeparator = "/";

	public const string DateKeyword = "date";

	public const string TimeSeparator = ":";

	public const string ExponentMarker = "E";

	public const string MinusSign = "-";

	public const string CurrencySign = "$";

	private const int JapanCountryCode = 81;

	private const int ChinaCountryCode = 86;

	private string[] additionalFormats;

	/// <summary>
	/// New custom formats get indexes above this value, and GetRecordsForVersion writes only
	/// entries at or above it after the built-in block.
	/// </summary>
	private int firstCustomIndex;

	/// <summary>
	/// Built-in format texts by position, 0 to 49; FillDefaultRecords uses position as index, and
	/// GetRecordsForVersion compares live entries against selected positions.
	/// </summary>
	private string[] defaultFormats;

	/// <summary>
	/// Key lookup is by format index; GetOrAddIndex and GetRecordsForVersion rely on keys in
	/// ascending order, reading the last key as the highest and scanning by position after key 49.
	/// </summary>
	private TypedSortedListEx<int, NumberFormatCell> formatsByIndex;

	/// <summary>
	/// Reverse lookup from exact format text to its entry, kept in step with formatsByIndex by
	/// Register, Remove, ClearAll and CloneWithParent.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, NumberFormatCell> formatsByText;

	private FormatParser3 collection;

	/// <summary>
	/// Named lists of format indexes, filled once by InitializeRules, from which the
	/// format-choosing methods pick a result by position within a list.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, int[]> formatGroups;

	public FormatTable(IApplicationContext application, object parent)
		: base(application, parent)
	{
		int c = 14;
		additionalFormats = new string[1]
		{
			CellsColor.b("\u0001", c)
		};
		// Custom indexes begin at 164, one past this value, because GetOrAddIndex raises the base
		// to 163 before incrementing.
		firstCustomIndex = 163;
		defaultFormats = new string[50]
		{
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c),
			CellsColor.b("\u0001", c)
		};
		// Both lookups start empty; nothing is usable until defaults or records are added.
		formatsByIndex = new TypedSortedListEx<int, NumberFormatCell>();
		formatsByText = new System.Collections.Generic.Dictionary<string, NumberFormatCell>();
		formatGroups = new System.Collections.Generic.Dictionary<string, int[]>();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NumberFormatCell GetByIndex(int index)
	{
		return formatsByIndex[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NumberFormatCell GetByName(string name)
	{
		return formatsByText[name];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FormatParser3 Collection()
	{
		// Created on first request and cached; CloneWithParent clears it so a clone builds its own
		// against the new table.
		if (collection == null)
		{
			collection = new FormatParser3((ExcelObjectFactory)ReservedHandle, this);
		}
		return collection;
	}

	public void AppendRecords(RecordArrayList records)
	{
		if (records == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("", 2));
		}
		// Always writes the 97-2003 set, in which the eight built-in entries are emitted
		// unconditionally.
		records.AddRange(GetRecordsForVersion(ExcelVersion.Version97to2003));
	}

	public void AddRecord(FormatRecord record)
	{
		if (record == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("", 16));
		}
		// The record is wrapped in a NumberFormatCell that carries its index and text, and
		// Register files it under both.
		NumberFormatCell format = new NumberFormatCell(ReservedHandle, this, record);
		Register(format);
	}

	internal void AddEntry(int index, string formatString)
	{
		int c = 14;
		// Empty or null text and negative indexes are both rejected with
		// ArgumentOutOfRangeException before anything is registered.
		if (formatString == null || formatString.Length == 0)
		{
			throw new System.ArgumentOutOfRangeException(CellsColor.b("", c));
		}
		if (index < 0)
		{
			throw new System.ArgumentOutOfRangeException(CellsColor.b("", c));
		}
		NumberFormatCell format = new NumberFormatCell(ReservedHandle, this, index, formatString);
		Register(format);
	}

	private void Register(NumberFormatCell format)
	{
		int a = 9;
		if (format == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("j", a));
		}
		// Assignment rather than Add, so a repeated index or text replaces the earlier entry; if
		// the same text arrives at a new index, the text lookup moves to the new entry while the
		// old index stays in formatsByIndex.
		formatsByIndex[format.Index()] = format;
		formatsByText[format.FormatString()] = format;
	}

	public FormatTable CloneWithParent(object parent)
	{
		// MemberwiseClone copies the field references, so defaultFormats, additionalFormats and
		// formatGroups stay shared with the source; only the two lookups are rebuilt here with
		// cloned cells.
		FormatTable obj = (FormatTable)MemberwiseClone();
		obj.SetParent(parent);
		obj.collection = null;
		obj.formatsByIndex = new TypedSortedListEx<int, NumberFormatCell>();
		obj.formatsByText = new System.Collections.Generic.Dictionary<string, NumberFormatCell>();
		foreach (System.Collections.Generic.KeyValuePair<int, NumberFormatCell> item in formatsByIndex)
		{
			NumberFormatCell value = item.Value;
			// Each cell is cloned with the new table as its owner, and both new lookups are filled
			// from the clone so they refer to the same objects.
			value = (NumberFormatCell)value.Clone(obj);
			obj.formatsByIndex.Add(item.Key, value);
			obj.formatsByText.Add(value.FormatString(), value);
		}
		return obj;
	}

	public int GetOrAddIndex(string formatString)
	{
		int key = 15;
		if (formatString == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("k", key));
		}
		// Empty text is rejected here, while Contains simply reports false for it.
		if (formatString.Length == 0)
		{
			throw new System.ArgumentException(CellsColor.b("", key), CellsColor.b("", key));
		}
		if (Contains(formatString))
		{
			NumberFormatCell value = formatsByText[formatString];
			return value.Index();
		}
		// The last key is taken as the highest index in use; for example, a last key of 49 is
		// raised to 163 and then incremented to 164, while a last key of 170 becomes 171.
		int count = formatsByIndex.Count;
		int index = formatsByIndex.GetKey(count - 1);
		if (index < firstCustomIndex)
		{
			index = firstCustomIndex;
		}
		index++;
		// The new index is registered through AddRecord, so a later call with the same text finds
		// it through Contains and returns the same index.
		FormatRecord obj = (FormatRecord)RecordFactory.GetRecord(TBIFFRecord.Format);
		obj.Text(formatString);
		obj.Code(index);
		AddRecord(obj);
		return index;
	}

	public bool Contains(string formatString)
	{
		if (formatString == null || formatString.Length == 0)
		{
			return false;
		}
		return formatsByText.ContainsKey(formatString);
	}

	public int GetIndex(string formatString)
	{
		// A null argument reaches Dictionary.TryGetValue, which throws ArgumentNullException;
		// unknown text falls through to GetOrAddIndex and is added.
		if (!formatsByText.TryGetValue(formatString, out NumberFormatCell value))
		{
			return GetOrAddIndex(formatString);
		}
		return value.Index();
	}

	public void FillDefaultRecords()
	{
		// One record object is reused for every position; it is cloned before registration, since
		// otherwise every registered cell would share the same record.
		FormatRecord record = (FormatRecord)RecordFactory.GetRecord(TBIFFRecord.Format);
		int num = 0;
		int num2 = 0;
		int num3 = defaultFormats.Length;
		while (num2 < num3)
		{
			record.Code(num);
			record.Text(defaultFormats[num2]);
			// Positions whose index is already present are skipped, so formats loaded from a file
			// are kept and only missing built-ins are filled in, at indexes 0 to 49.
			if (!formatsByIndex.Contains(record.Code()))
			{
				AddRecord((FormatRecord)record.Clone());
			}
			num++;
			num2++;
		}
	}

	internal System.Collections.Generic.List<FormatRecord> GetRecordsForVersion(ExcelVersion version)
	{
		System.Collections.Generic.List<FormatRecord> records = new System.Collections.Generic.List<FormatRecord>();
		// For the 97-2003 version the eight built-in entries at 5 to 8 and 41 to 44 are always
		// written, in the order 5, 6, 7, 8, 42, 41, 44, 43.
		if (version == ExcelVersion.Version97to2003)
		{
			records.Add(GetByIndex(5).GetFormatRecord());
			records.Add(GetByIndex(6).GetFormatRecord());
			records.Add(GetByIndex(7).GetFormatRecord());
			records.Add(GetByIndex(8).GetFormatRecord());
			records.Add(GetByIndex(42).GetFormatRecord());
			records.Add(GetByIndex(41).GetFormatRecord());
			records.Add(GetByIndex(44).GetFormatRecord());
			records.Add(GetByIndex(43).GetFormatRecord());
		}
		else
		{
			// For other versions, each of the same eight entries is written only when its text
			// differs from the defaultFormats position paired with it here: 5 to 8 with
			// themselves, and 42, 41, 44, 43 with 28, 27, 30, 29.
			if (GetByIndex(5).FormatString() != defaultFormats[5])
			{
				records.Add(GetByIndex(5).GetFormatRecord());
			}
			if (GetByIndex(6).FormatString() != defaultFormats[6])
			{
				records.Add(GetByIndex(6).GetFormatRecord());
			}
			if (GetByIndex(7).FormatString() != defaultFormats[7])
			{
				records.Add(GetByIndex(7).GetFormatRecord());
			}
			if (GetByIndex(8).FormatString() != defaultFormats[8])
			{
				records.Add(GetByIndex(8).GetFormatRecord());
			}
			if (GetByIndex(42).FormatString() != defaultFormats[28])
			{
				records.Add(GetByIndex(42).GetFormatRecord());
			}
			if (GetByIndex(41).FormatString() != defaultFormats[27])
			{
				records.Add(GetByIndex(41).GetFormatRecord());
			}
			if (GetByIndex(44).FormatString() != defaultFormats[30])
			{
				records.Add(GetByIndex(44).GetFormatRecord());
			}
			if (GetByIndex(43).FormatString() != defaultFormats[29])
			{
				records.Add(GetByIndex(43).GetFormatRecord());
			}
		}
		// After the built-in block, entries are read by position from just past key 49; if 49 is
		// absent or is the last key, no custom entries are added.
		int lastBuiltIn = formatsByIndex.IndexOfKey(49);
		int count = formatsByIndex.Count;
		if (lastBuiltIn < 0 || lastBuiltIn >= count - 1)
		{
			return records;
		}
		for (int i = lastBuiltIn + 1; i < count; i++)
		{
			NumberFormatCell format = formatsByIndex.GetByIndex(i);
			// Entries between 50 and firstCustomIndex, such as the 50 to 58 block added by
			// AddAsianFormats, are not written.
			if (format.Index() >= firstCustomIndex)
			{
				records.Add(format.GetFormatRecord());
			}
		}
		return records;
	}

	/// <summary>
	/// Builds a map from each of the source's indexes to the index holding the same text in this
	/// table, adding any text not yet present through GetOrAddIndex.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, int> MapIndexes(FormatTable source)
	{
		if (source == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("", 5));
		}
		System.Collections.Generic.Dictionary<int, int> result = new System.Collections.Generic.Dictionary<int, int>();
		TypedSortedListEx<int, NumberFormatCell> sourceFormats = source.formatsByIndex;
		int count = source.Count();
		for (int i = 0; i < count; i++)
		{
			NumberFormatCell format = sourceFormats.GetByIndex(i);
			int oldIndex = format.Index();
			int newIndex = GetIndexFor(format);
			result.Add(oldIndex, newIndex);
		}
		return result;
	}

	/// <summary>
	/// Same mapping, but only for the indexes used as keys in usedIndexes; each key must exist in
	/// source, since it is looked up with GetByIndex.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, int> MapIndexesFrom(System.Collections.IDictionary usedIndexes, FormatTable source)
	{
		int key = 18;
		if (usedIndexes == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("", key));
		}
		if (source == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("", key));
		}
		System.Collections.Generic.Dictionary<int, int> result = new System.Collections.Generic.Dictionary<int, int>();
		foreach (int oldIndex in usedIndexes.Keys)
		{
			NumberFormatCell format = source.GetByIndex(oldIndex);
			int newIndex = GetIndexFor(format);
			result.Add(oldIndex, newIndex);
		}
		return result;
	}

	private int GetIndexFor(NumberFormatCell format)
	{
		if (format == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("", 1));
		}
		return GetIndexFor(format.GetFormatRecord());
	}

	/// <summary>
	/// Mapping goes by format text alone, so two source indexes with identical text map to the same
	/// index here.
	/// </summary>
	private int GetIndexFor(FormatRecord record)
	{
		if (record == null)
		{
			throw new System.ArgumentNullException(CellsColor.b("", 12));
		}
		string text = record.Text();
		return GetOrAddIndex(text);
	}

	/// <summary>
	/// Registers 19 entries, indexes 27 to 36 and 50 to 58, replacing any entries already at those
	/// indexes.
	/// </summary>
	private void AddAsianFormats()
	{
		int a = 3;
		AddEntry(27, CellsColor.b("", a));
		AddEntry(28, CellsColor.b("", a));
		AddEntry(29, CellsColor.b("", a));
		AddEntry(30, CellsColor.b("", a));
		AddEntry(31, CellsColor.b("", a));
		AddEntry(32, CellsColor.b("", a));
		AddEntry(33, CellsColor.b("", a));
		AddEntry(34, CellsColor.b("", a));
		AddEntry(35, CellsColor.b("", a));
		AddEntry(36, CellsColor.b("", a));
		AddEntry(50, CellsColor.b("", a));
		AddEntry(51, CellsColor.b("", a));
		AddEntry(52, CellsColor.b("", a));
		AddEntry(53, CellsColor.b("", a));
		AddEntry(54, CellsColor.b("", a));
		AddEntry(55, CellsColor.b("", a));
		AddEntry(56, CellsColor.b("", a));
		AddEntry(57, CellsColor.b("", a));
		AddEntry(58, CellsColor.b("", a));
	}

	internal void SetLimits(int countryCode)
	{
		// Only country codes 81 and 86 add the extra formats; any other code leaves the table
		// unchanged.
		if (countryCode == JapanCountryCode || countryCode == ChinaCountryCode)
		{
			AddAsianFormats();
		}
	}

	internal void InitializeRules()
	{
		int key = 16;
		// Runs once: a non-empty formatGroups makes later calls return at once, so Add never meets
		// an existing key here.
		if (formatGroups.Count > 0)
		{
			return;
		}
		System.Collections.Generic.List<int> dateIndexes = new System.Collections.Generic.List<int>();
		dateIndexes.AddRange(new int[5] { 14, 15, 16, 17, 22 });
		// Each extra text is given an index, which may add a custom format, and is appended after
		// indexes 14, 15, 16, 17 and 22 to form one of the seven groups.
		foreach (string format in additionalFormats)
		{
			dateIndexes.Add(GetOrAddIndex(format));
		}
		formatGroups.Add(CellsColor.b("", key), new int[2] { 9, 10 });
		formatGroups.Add(CellsColor.b("", key), new int[6] { 3, 4, 5, 6, 7, 8 });
		formatGroups.Add(CellsColor.b("", key), new int[2] { 2, 7 });
		formatGroups.Add(CellsColor.b("", key), dateIndexes.ToArray());
		formatGroups.Add(CellsColor.b("", key), new int[4] { 18, 19, 20, 21 });
		formatGroups.Add(CellsColor.b("", key), new int[2] { 12, 13 });
		formatGroups.Add(CellsColor.b("", key), new int[1] { 11 });
	}

	/// <summary>
	/// Chooses a standard format text for the given format from one group, based on a marker
	/// character, the first matching separator and the number of separated parts.
	/// </summary>
	internal string ExpandFormat(string format)
	{
		int key = 7;
		string[] separators = new string[4]
		{
			CellsColor.b("", key),
			CellsColor.b("", key),
			CellsColor.b("", key),
			CellsColor.b("", key)
		};
		string separator = null;
		bool hasMarker = false;
		int markerPosition = format.IndexOf(CellsColor.b("", key)[0]);
		if (markerPosition != -1)
		{
			hasMarker = true;
			// A marker within the first three characters skips the separator analysis and defers
			// to SelectDateFormat.
			if (markerPosition <= 2)
			{
				return SelectDateFormat(format);
			}
		}
		// The first candidate found in the text wins, in array order; one of them must be present,
		// because separator is dereferenced when splitting.
		foreach (string candidate in separators)
		{
			if (format.IndexOf(candidate) != -1)
			{
				separator = candidate;
				break;
			}
		}
		int[] group = formatGroups[CellsColor.b("", key)];
		string datePart = format;
		// With a marker, two characters are cut at the found position and one from the end, so
		// only the part before the split remains.
		if (hasMarker)
		{
			int position = format.IndexOf(CellsColor.b("", key));
			if (position != -1)
			{
				datePart = format.Remove(position, 2);
				datePart = datePart.Remove(datePart.Length - 1);
			}
			position = format.IndexOf(CellsColor.b("", key));
			if (position != -1)
			{
				datePart = format.Remove(position, 2);
				datePart = datePart.Remove(datePart.Length - 1);
			}
		}
		string[] parts = datePart.Split(new char[1] { separator[0] });
		int partCount = parts.Length;
		// Three parts pick group[0] or group[1] by whether the second part's second character is a
		// letter; with a marker they pick group[4] or group[5] instead, by ContainsMarkers.
		if (partCount == 3)
		{
			if (!hasMarker)
			{
				if (parts[1].Length > 1 && char.IsLetter(parts[1], 1))
				{
					return formatsByIndex[group[1]].FormatString();
				}
				return formatsByIndex[group[0]].FormatString();
			}
			if (!ContainsMarkers(format))
			{
				return formatsByIndex[group[4]].FormatString();
			}
			return formatsByIndex[group[5]].FormatString();
		}
		// Any part count other than two or three goes to SelectDateFormat; two parts pick group[2]
		// or group[3] by the same letter test.
		if (partCount != 2)
		{
			return SelectDateFormat(format);
		}
		if (!char.IsLetter(parts[1], 1))
		{
			return formatsByIndex[group[3]].FormatString();
		}
		return formatsByIndex[group[2]].FormatString();
	}

	/// <summary>
	/// Scans the whole group and keeps the last candidate whose ContainsMarkers and
	/// HasMultipleSeparators results both match the input; if none match, group[0] is returned.
	/// </summary>
	private string SelectDateFormat(string format)
	{
		int key = 5;
		bool hasMarkers = ContainsMarkers(format);
		bool hasManyParts = HasMultipleSeparators(format);
		int[] group = formatGroups[CellsColor.b("", key)];
		string result = formatsByIndex[group[0]].FormatString();
		foreach (int index in group)
		{
			string candidate = formatsByIndex[index].FormatString();
			if (ContainsMarkers(candidate) == hasMarkers && HasMultipleSeparators(candidate) == hasManyParts)
			{
				result = candidate;
			}
		}
		return result;
	}

	private bool HasMultipleSeparators(string format)
	{
		int key = 9;
		// True when the character appears at least twice: one occurrence splits into 2 pieces,
		// which is not more than 2, while two occurrences give 3.
		return format.Split(new char[1] { CellsColor.b("", key)[0] }).Length > 2;
	}

	private bool ContainsMarkers(string format)
	{
		int key = 12;
		// Two searches are tried, and the method returns true as soon as either one is found.
		if (format.IndexOf(CellsColor.b("", key)) != -1)
		{
			return true;
		}
		return format.IndexOf(CellsColor.b("", key)) != -1;
	}

	internal string NormalizeOrDefault(string format)
	{
		string result = MatchStandardFormat(format);
		// A null from MatchStandardFormat, the only case being the first branch finding no
		// qualifying group entry, is replaced by a fixed fallback text.
		if (result == null)
		{
			return CellsColor.b("", 13);
		}
		return result;
	}

	/// <summary>
	/// Tests five single characters and one substring up front, then settles on a group by a fixed
	/// order of checks: third symbol, fifth, second, first, fourth, and otherwise the entry at
	/// index 1 or a prefixed group entry.
	/// </summary>
	private string MatchStandardFormat(string format)
	{
		int key = 12;
		bool hasPattern = format.IndexOf(CellsColor.b("", key)) != -1;
		bool hasFirstSymbol = format.IndexOf(CellsColor.b("", key)[0]) != -1;
		bool hasSecondSymbol = format.IndexOf(CellsColor.b("", key)[0]) != -1;
		bool hasThirdSymbol = format.IndexOf(CellsColor.b("", key)[0]) != -1;
		bool hasFourthSymbol = format.IndexOf(CellsColor.b("", key)[0]) != -1;
		bool hasFifthSymbol = format.IndexOf(CellsColor.b("", key)[0]) != -1;
		int[] group = null;
		NumberFormatCell cell = null;
		if (hasThirdSymbol)
		{
			group = formatGroups[CellsColor.b("", key)];
			foreach (int index in group)
			{
				cell = formatsByIndex[index];
				// Entries with one section are skipped, and without the first symbol every entry
				// is skipped, so that case always returns null.
				if (cell.SectionCount() <= 1 || !hasFirstSymbol)
				{
					continue;
				}
				if (!hasPattern || cell.FormatString().IndexOf(CellsColor.b("", key)) != -1)
				{
					return cell.FormatString();
				}
			}
			return null;
		}
		if (hasFifthSymbol)
		{
			group = formatGroups[CellsColor.b("", key)];
			// The choice depends on the length of the text before the first split character: one
			// character or none picks group[0], anything longer picks group[1].
			if (format.Split(new char[1] { CellsColor.b("", key)[0] })[0].Length <= 1)
			{
				cell = formatsByIndex[group[0]];
			}
			else
			{
				cell = formatsByIndex[group[1]];
			}
			return cell.FormatString();
		}
		if (hasSecondSymbol)
		{
			group = formatGroups[CellsColor.b("", key)];
			if (!hasFirstSymbol)
			{
				return formatsByIndex[group[0]].FormatString();
			}
			return formatsByIndex[group[1]].FormatString();
		}
		if (hasFirstSymbol)
		{
			group = formatGroups[CellsColor.b("", key)];
			if (!hasPattern)
			{
				return formatsByIndex[group[0]].FormatString();
			}
			group = formatGroups[CellsColor.b("", key)];
			return string.Concat(CellsColor.b("", key), formatsByIndex[group[1]].FormatString());
		}
		if (hasFourthSymbol)
		{
			group = formatGroups[CellsColor.b("", key)];
			cell = formatsByIndex[group[0]];
			return cell.FormatString();
		}
		// With none of the five symbols present, the result comes from index 1 unless the
		// substring occurs.
		if (!hasPattern)
		{
			return formatsByIndex[1].FormatString();
		}
		group = formatGroups[CellsColor.b("", key)];
		return string.Concat(CellsColor.b("", key), formatsByIndex[group[1]].FormatString());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsReadOnly()
	{
		return false;
	}

	public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<int, NumberFormatCell>> GetPairEnumerator()
	{
		return formatsByIndex.GetEnumerator();
	}

	public void Remove(int index)
	{
		// The text key is taken from the stored entry before removal, so both lookups lose the
		// same format.
		NumberFormatCell format = formatsByIndex[index];
		if (format != null)
		{
			formatsByIndex.Remove(index);
			formatsByText.Remove(format.FormatString());
		}
	}

	public bool ContainsIndex(int index)
	{
		return formatsByIndex.Contains(index);
	}

	/// <summary>
	/// Clears both lookups but leaves formatGroups in place, so InitializeRules will not rebuild it
	/// and the format-choosing methods still expect its indexes to be present.
	/// </summary>
	public void ClearAll()
	{
		formatsByIndex.Clear();
		formatsByText.Clear();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsFixedSize()
	{
		return formatsByIndex.IsFixedSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSynchronized()
	{
		return formatsByIndex.IsSynchronized;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return formatsByIndex.Count;
	}
}
