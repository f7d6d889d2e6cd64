/*
 * Keeps a workbook's list of extended cell formats, with a lookup that maps each format to the
 * equal instance already stored so that repeated formats share one index. AttachItem is the main
 * entry point: it reuses an equal entry or appends a new one numbered by its position, and counts
 * the use in the workbook's sheetIndexMap. The merge methods copy formats in from another workbook
 * in two stages. First they build font and number-format index maps, then CopyFormat clones each
 * format after its parent so that parent XF indexes can be rewritten. CompactFrom and
 * ShiftXfIndexes remove entries and renumber the rest, and CompactFrom takes formats out of the
 * lookup before changing them and re-adds them afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// The inherited list holds the formats in XF index order, and each format's extended index is set
/// to its position by AttachItem, AddEntry, CompactFrom and Clone.
/// </summary>
[DefaultMember("Item")]
internal class XfRecordCollection : CollectionExtended<ExtendedFormat2>, ICloneParent
{
	/// <summary>
	/// Keys and values are the same instances, compared through ExtendedFormat2's equality, so an
	/// incoming format can be swapped for the stored one it equals. A key whose contents change
	/// while stored may no longer be found.
	/// </summary>
	private Dictionary<ExtendedFormat2, ExtendedFormat2> formatLookup;

	/// <summary>
	/// Rejects negative and too-large indexes before they reach the inner list.
	/// </summary>
	public ExtendedFormat2 GetAt(int index)
	{
		if (index < 0 || index >= Count)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("箟〱㈳㐵㈷ㄹ㈻㌽ㄿ㌱㈳㐵㜷㔹㌻㘽㠿㤱戳気夵".Insert(0, new string((char)31583, 1)), 6));
		}
		return InnerList[index];
	}

	/// <summary>
	/// Reads the workbook through the first format, so it throws when the collection is empty;
	/// AttachItem checks Count before calling it for a new format.
	/// </summary>
	internal XlsWorkbook GetWorkbook()
	{
		return GetAt(0).GetWorkbook();
	}

	internal XfRecordCollection(IApplicationContext application, object parent)
		: base(application, parent)
	{
		formatLookup = new Dictionary<ExtendedFormat2, ExtendedFormat2>();
	}

	/// <summary>
	/// Returns the instance actually stored, which callers must use in place of the argument, since
	/// it may be an earlier equal format.
	/// </summary>
	public ExtendedFormat2 AttachItem(ExtendedFormat2 format)
	{
		bool isNew = true;
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("献功夺夊壢娠夹壠夲壦墰夸国墸圊喌国壠喎天壮喎嬶夯壠嬺壢嬺声嬴圶壠壼壺嬴壠壤声妲夊娾声壦夸娾壾夲嬶夺娾壼壾壾太墠壤", 6));
		}
		if (formatLookup.ContainsKey(format))
		{
			ExtendedFormat2 original = format;
			format = formatLookup[format];
			// For the 97–2003 format, an equal entry at index 1 to 14 is not reused; the incoming
			// format is appended as a new entry, while the lookup keeps pointing at the earlier
			// one.
			if (GetWorkbook().Version == ExcelVersion.Version97to2003 && format.GetExtendedIndex() != 0 && format.GetExtendedIndex() < 15)
			{
				format = original;
			}
			else
			{
				isNew = false;
			}
		}
		else
		{
			XlsWorkbook workbook = Count > 0 ? GetWorkbook() : format.GetWorkbook();
			// A new format is refused once the collection reaches the workbook's XF limit; reused
			// formats skip this check.
			if (Count >= workbook.MaxXFCount)
			{
				throw new ApplicationException(RecordTableEnumerator.b("献功夺夊壢娠夹壠夲壦墰夸国墸圊喌国壠喎天壮喎嬶夯壠嬺壢嬺声嬴圶壠壼壺嬴壠壤声妲夊娾声壦夸娾壾夲嬶夺娾壼壾壾太墠壤", 6));
			}
			formatLookup.Add(format, format);
		}
		if (isNew)
		{
			// The index is set before Add so that it equals the new position; with 20 entries the
			// format gets index 20.
			format.SetExtendedIndex((ushort)base.List.Count);
			base.Add(format);
		}
		// Each call adds one use to the resulting index. A reused index with no count yet stays
		// uncounted, and only new entries start at 1.
		if (format.GetWorkbook().sheetIndexMap.TryGetValue(format.GetExtendedIndex(), out var usage))
		{
			format.GetWorkbook().sheetIndexMap[format.GetExtendedIndex()] = usage + 1;
		}
		else if (isNew)
		{
			format.GetWorkbook().sheetIndexMap.Add(format.GetExtendedIndex(), 1);
		}
		return format;
	}

	/// <summary>
	/// Appends even when an equal format exists, without the capacity check or usage count of
	/// AttachItem. The lookup keeps the first equal instance, so later AttachItem calls reuse that
	/// one.
	/// </summary>
	public ExtendedFormat2 AddEntry(ExtendedFormat2 format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("献功夺夊壢娠夹壠夲壦墰夸国墸圊喌国壠喎天壮喎嬶夯壠嬺壢嬺声嬴圶壠壼壺嬴壠壤声妲夊娾声壦夸娾壾夲嬶夺娾壼壾壾太墠壤", 19));
		}
		if (!formatLookup.ContainsKey(format))
		{
			formatLookup.Add(format, format);
		}
		format.SetExtendedIndex((ushort)base.List.Count);
		base.Add(format);
		return format;
	}

	public int ResolveIndex(ExtendedFormat2 format, Dictionary<int, int> xfIndexMap)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("献功夺夊壢娠夹壠夲壦墰夸国墸圊喌国壠喎天壮喎嬶夯壠嬺壢嬺声嬴圶壠壼壺嬴壠壤声妲夊娾声壦夸娾壾夲嬶夺娾壼壾壾太墠壤", 9));
		}
		if (xfIndexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("献功夺夊壢娠夹壠夲壦墰夸国墸圊喌国壠喎天壮喎嬶夯壠嬺壢嬺声嬴圶壠壼壺嬴壠壤声妲夊娾声壦夸娾壾夲嬶夺娾壼壾壾太墠壤", 9));
		}
		int index = format.GetExtendedIndex();
		int count = Count;
		// A reference match at the format's own index means it already belongs here, so its index
		// is returned without copying.
		if (count > index && (object)GetAt(index) == (object)format)
		{
			return index;
		}
		// Otherwise a clone owned by this collection is made, and its parent index is translated
		// through xfIndexMap when mapped or kept as is. AttachItem may then hand back an existing
		// equal entry, whose index is the result.
		ExtendedFormat2 copy = format.CloneWithParent(this);
		int parentIndex = copy.GetRecordXfIndex();
		if (xfIndexMap.ContainsKey(parentIndex))
		{
			parentIndex = xfIndexMap[parentIndex];
		}
		copy.SetRecordXfIndex(parentIndex);
		copy = AttachItem(copy);
		return copy.GetExtendedIndex();
	}

	/// <summary>
	/// Merges every font of the source workbook, unlike MergeCollections, and exposes that font map
	/// through fontIndexMap. The returned map goes from source XF index to target XF index.
	/// </summary>
	public Dictionary<int, int> MergeStyles(IList<ExtendedFormat2> formats, out Dictionary<int, int> fontIndexMap)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		fontIndexMap = null;
		// Merging a collection into itself, or merging nothing, yields null maps rather than empty
		// ones.
		if ((object)formats == (object)this)
		{
			return null;
		}
		int count = formats.Count;
		if (count == 0)
		{
			return null;
		}
		ExtendedFormat2 first = formats[0];
		XlsWorkbook sourceWorkbook = first.GetWorkbook();
		XlsWorkbook targetWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (targetWorkbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		fontIndexMap = targetWorkbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
		Dictionary<int, int> dictionary = targetWorkbook.InnerFormats.BuildIndexMap(sourceWorkbook.InnerFormats);
		return MergeFormats(formats, fontIndexMap, dictionary);
	}

	/// <summary>
	/// Merges only the fonts and number formats that the given formats use; the font map is not
	/// returned to the caller.
	/// </summary>
	public Dictionary<int, int> MergeCollections(IList<ExtendedFormat2> formats)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("献功夺夊壢娠夹壠夲壦墰夸国墸圊喌国壠喎天壮喎嬶夯壠嬺壢嬺声嬴圶壠壼壺嬴壠壤声妲夊娾声壦夸娾壾夲嬶夺娾壼壾壾太墠壤", 4));
		}
		Dictionary<int, int> result = MergeFonts(formats);
		Dictionary<int, int> dictionary = MergeNumberFormats(formats);
		return MergeFormats(formats, result, dictionary);
	}

	/// <summary>
	/// Depth-first: it adds the format at index, then the parent chain of each shared format. For
	/// example, 7 with parent 3, whose parent is the unshared 0, gives [7, 3, 0]; visited stops
	/// repeats and loops.
	/// </summary>
	public void CollectItems(Dictionary<int, object> visited, IList<ExtendedFormat2> items, int index)
	{
		if (visited == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("献功夺夊壢娠夹壠夲壦墰夸国墸圊喌国壠喎天壮喎嬶夯壠嬺壢嬺声嬴圶壠壼壺嬴壠壤声妲夊娾声壦夸娾壾夲嬶夺娾壼壾壾太墠壤", 6));
		}
		if (items == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("献功夺夊壢娠夹壠夲壦墰夸国墸圊喌国壠喎天壮喎嬶夯壠嬺壢嬺声嬴圶壠壼壺嬴壠壤声妲夊娾声壦夸娾壾夲嬶夺娾壼壾壾太墠壤", 6));
		}
		if (visited.ContainsKey(index))
		{
			return;
		}
		visited.Add(index, null);
		ExtendedFormat2 item = GetAt(index);
		items.Add(item);
		if (item.IsExtendedFormatShared())
		{
			CollectItems(visited, items, item.GetRecordXfIndex());
		}
	}

	/// <summary>
	/// Builds a clone of the first format whose right and bottom borders take their colour and line
	/// style from the second format. Every other border comes from the first format.
	/// </summary>
	public ExtendedFormat2 MergeBorders(int firstIndex, int secondIndex)
	{
		int count = Count;
		if (firstIndex < 0 || firstIndex >= count)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("坸垺垸夏圊地坾地圢嬺圀妼嬺娤埌坱夏圊坪坾古坽嬺娤埌坱夏圊坪坾坰垳地圄地嬺圀妼嬺娤埌坱夏圊坪坾坰垳地圄地嬺娤埌坱夏圊坪坾地圢嬺圀妼嬺娤埌坱夏圊坪坾坰垳地圄地", 15));
		}
		if (secondIndex < 0 || secondIndex >= count)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("坸垺垸夏圊地坾地圢嬺圀妼嬺娤埌坱夏圊坪坾古坽嬺娤埌坱夏圊坪坾坰垳地圄地嬺圀妼嬺娤埌坱夏圊坪坾坰垳地圄地嬺娤埌坱夏圊坪坾地圢嬺圀妼嬺娤埌坱夏圊坪坾坰垳地圄地", 15));
		}
		if (firstIndex == secondIndex)
		{
			return (ExtendedFormat2)GetAt(firstIndex).CloneSelf();
		}
		ExtendedFormat2 first = GetAt(firstIndex);
		ExtendedFormat2 second = GetAt(secondIndex);
		ExtendedFormat2 merged = (ExtendedFormat2)first.CloneSelf();
		IBorder rightBorder;
		IBorder bottomBorder;
		// A second format that does not carry its own borders contributes the borders of its
		// parent XF.
		if (!second.IncludesBorder())
		{
			ExtendedFormat2 parent = GetAt(second.GetRecordXfIndex());
			rightBorder = parent.GetBorders()[BordersLineType.EdgeRight];
			bottomBorder = parent.GetBorders()[BordersLineType.EdgeBottom];
		}
		else
		{
			rightBorder = second.GetBorders()[BordersLineType.EdgeRight];
			bottomBorder = second.GetBorders()[BordersLineType.EdgeBottom];
		}
		IBorder target = merged.GetBorders()[BordersLineType.EdgeRight];
		target.OColor.CopyFrom(rightBorder.OColor, true);
		target.LineStyle = rightBorder.LineStyle;
		target = merged.GetBorders()[BordersLineType.EdgeBottom];
		target.OColor.CopyFrom(bottomBorder.OColor, true);
		target.LineStyle = bottomBorder.LineStyle;
		return merged;
	}

	/// <summary>
	/// Removes the format at index and returns a map from old to new indexes. Formats that pointed
	/// at the removed one are re-parented to 0 and merged with any equal format. For example, with
	/// 5 entries and no children, removing 2 gives 0→0, 1→1, 2→0, 3→2, 4→3.
	/// </summary>
	public Dictionary<int, int> CompactFrom(int index)
	{
		int count = Count;
		// Out-of-range input returns null rather than throwing.
		if (index < 0 || index > count)
		{
			return null;
		}
		SortedList<int, ExtendedFormat2> sortedList = new SortedList<int, ExtendedFormat2>();
		ExtendedFormat2 format = GetAt(index);
		formatLookup.Remove(format);
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		// Nulling the slot instead of removing it keeps positions stable until the last pass, so
		// new indexes can be found by counting the nulls before each slot.
		InnerList[index] = null;
		dictionary[index] = 0;
		for (int i = 0; i < count; i++)
		{
			format = GetAt(i);
			// Children leave the lookup before they change, because ApplyRecordValues may alter
			// the values their equality depends on.
			if (format != null && format.GetRecordXfIndex() == index)
			{
				formatLookup.Remove(format);
				format.SetRecordXfIndex(0);
				format.ApplyRecordValues();
				sortedList.Add(i, null);
			}
		}
		int replacedCount = sortedList.Count;
		IList<int> keys = sortedList.Keys;
		for (int i = 0; i < replacedCount; i++)
		{
			int position = keys[i];
			format = GetAt(position);
			if (format == null)
			{
				continue;
			}
			// A re-parented child equal to a stored format is dropped and later mapped to that
			// format; otherwise it re-enters the lookup as the survivor.
			if (formatLookup.TryGetValue(format, out var existing))
			{
				sortedList[position] = existing;
				InnerList[position] = null;
			}
			else
			{
				formatLookup.Add(format, format);
				sortedList[position] = format;
			}
		}
		count = Count;
		int removed = 0;
		for (int i = 0; i < count; i++)
		{
			format = GetAt(i);
			if (format == null)
			{
				removed++;
				continue;
			}
			int newIndex = i - removed;
			dictionary.Add(i, newIndex);
			format.SetExtendedIndex((ushort)newIndex);
		}
		keys = sortedList.Keys;
		// Each re-parented position maps to its survivor's new index, overwriting the value from
		// the numbering loop.
		for (int i = 0; i < replacedCount; i++)
		{
			int position = keys[i];
			format = sortedList[position];
			dictionary[position] = format.GetExtendedIndex();
		}
		for (int i = 0; i < count; i++)
		{
			format = GetAt(i);
			if (format == null)
			{
				continue;
			}
			int parentIndex = format.GetRecordXfIndex();
			// A parent index of 4095 is left untouched.
			if (parentIndex != 4095 && dictionary.ContainsKey(i))
			{
				format.SetRecordXfIndex((ushort)dictionary[parentIndex]);
			}
		}
		// Decrementing i after RemoveAt revisits the slot that shifted down into position i.
		for (int i = 0; i < count; i++)
		{
			if (GetAt(i) == null)
			{
				InnerList.RemoveAt(i);
				count--;
				i--;
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Adds each format of the copy to formatLookup when no equal key exists, and renumbers it to
	/// its position in the copy.
	/// </summary>
	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("翠耡耚耎耉耓耑肏肅肓肎耕耙耒肚肘肕肱股肽耾耺耻", 7));
		}
		XfRecordCollection clone = (XfRecordCollection)base.Clone(parent);
		List<ExtendedFormat2> list = clone.InnerList;
		int i = 0;
		for (int count = list.Count; i < count; i++)
		{
			ExtendedFormat2 format = list[i];
			if (!formatLookup.ContainsKey(format))
			{
				formatLookup.Add(format, format);
			}
			format.SetExtendedIndex(i);
		}
		return clone;
	}

	/// <summary>
	/// Trims the list and redirects parents. With 10 entries and startIndex 4, RemoveRange(3, 6)
	/// removes positions 3 to 8 and leaves 0, 1, 2 and the old 9. Parent indexes equal to
	/// MaxXFCount then become startIndex before the workbook updates its own XF indexes.
	/// </summary>
	public void ShiftXfIndexes(int startIndex)
	{
		if (Count <= 0)
		{
			return;
		}
		XlsWorkbook workbook = GetAt(0).GetWorkbook();
		int maxXFCount = workbook.MaxXFCount;
		List<ExtendedFormat2> list = InnerList;
		int count = list.Count;
		if (count >= startIndex)
		{
			list.RemoveRange(startIndex - 1, count - startIndex);
		}
		int i = 0;
		for (int total = Count; i < total; i++)
		{
			ExtendedFormat2 item = list[i];
			if (item.GetRecordXfIndex() == maxXFCount)
			{
				item.SetRecordXfIndex(startIndex);
			}
		}
		workbook.UpdateXFIndexes(startIndex);
	}

	/// <summary>
	/// Swaps the lookup entry along with the slot; Dictionary.Add throws if an equal format is
	/// already a key. The new format's extended index is not changed here.
	/// </summary>
	internal void ReplaceAt(int index, ExtendedFormat2 format)
	{
		if (index >= Count)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\u1dfc▞◠⅒⅌。⍄ⅎ⍆╈⁖⍐℈⅌が⭌⍄ⅎが⅞╈⅌╊▞╈╀▲◠", 7));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\u1dfc▞◠⅒⅌。⍄ⅎ⍆╈⁖⍐℈⅌が⭌⍄ⅎが⅞╈⅌╊▞╈╀▲◠", 7));
		}
		ExtendedFormat2 key = GetAt(index);
		formatLookup.Remove(key);
		InnerList[index] = format;
		formatLookup.Add(format, format);
	}

	/// <summary>
	/// Returns a map from each source extended index to the index of its copy in this collection.
	/// </summary>
	private Dictionary<int, int> MergeFormats(IList<ExtendedFormat2> formats, Dictionary<int, int> fontIndexMap, Dictionary<int, int> numberFormatIndexMap)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("搢搥搮搬搗搱搧搒搬搶搥搲搡搲搬搩搬搗搱搧搴", 6));
		}
		if (fontIndexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("搢搥搮搬搗搱搧搒搬搶搥搲搡搲搬搩搬搗搱搧搴", 6));
		}
		if (numberFormatIndexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("搢搥搮搬搗搱搧搒搬搶搥搲搡搲搬搩搬搗搱搧搴", 6));
		}
		int count = formats.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
		for (int i = 0; i < count; i++)
		{
			ExtendedFormat2 format = formats[i];
			int key = format.GetExtendedIndex();
			// Skips formats already copied as the parent of an earlier one, since xfIndexMap.Add
			// in CopyFormat would throw on a repeated key.
			if (dictionary.ContainsKey(key))
			{
				continue;
			}
			CopyFormat(format, dictionary, fontIndexMap, numberFormatIndexMap);
		}
		return dictionary;
	}

	private void CopyFormat(ExtendedFormat2 format, Dictionary<int, int> xfIndexMap, Dictionary<int, int> fontIndexMap, Dictionary<int, int> numberFormatIndexMap)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("挶挴挷挪挾挠挕挪挹挴挱挤挱挪挲挲挡挢挸挡挷挷挣挴挱挤挱挪挰挳挣挱挪挭挡挲挲挡挷挷挣挴挱挤挱挪挰挳挣挱挪挭挡挲挲挡挷挷挣挴挱挤挱挪挰挳挣挱挪挭挡挲挲挡挷挷挣挴挱挤挱挪挰挳挣挱挪挭", 16));
		}
		if (xfIndexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("挶挴挷挪挾挠挕挪挹挴挱挤挱挪挲挲挡挢挸挡挷挷挣挴挱挤挱挪挰挳挣挱挪挭挡挲挲挡挷挷挣挴挱挤挱挪挰挳挣挱挪挭挡挲挲挡挷挷挣挴挱挤挱挪挰挳挣挱挪挭挡挲挲挡挷挷挣挴挱挤挱挪挰挳挣挱挪挭", 16));
		}
		XfRecordCollection sourceFormats = format.GetExtFormats();
		int parentIndex = format.GetRecordXfIndex();
		// The parent is copied first, so that its target index is known before the child clone is
		// re-parented.
		if (format.IsExtendedFormatShared())
		{
			if (!xfIndexMap.ContainsKey(parentIndex))
			{
				CopyFormat(sourceFormats.GetAt(parentIndex), xfIndexMap, fontIndexMap, numberFormatIndexMap);
			}
			parentIndex = xfIndexMap[parentIndex];
		}
		int key = format.GetExtendedIndex();
		ExtendedFormat2 item = format.CloneWithParent(this);
		// Both indexes are read from the source record before the clone's record is rewritten.
		int numberFormatIndex = format.GetFormatRecord().GetNumberFormatIndex();
		int fontIndex = format.GetFormatRecord().GetFontIndex();
		if (format.IsExtendedFormatShared())
		{
			item.SetRecordXfIndex(parentIndex);
		}
		// Every font index in use must be in fontIndexMap, or the indexer throws
		// KeyNotFoundException.
		item.GetFormatRecord().SetFontIndex((ushort)fontIndexMap[fontIndex]);
		// An unmapped number format keeps its source index.
		if (numberFormatIndexMap != null && numberFormatIndexMap.ContainsKey(numberFormatIndex))
		{
			numberFormatIndex = numberFormatIndexMap[numberFormatIndex];
			item.GetFormatRecord().SetNumberFormatIndex((ushort)numberFormatIndex);
		}
		// AttachItem may return an existing equal format, and its index is the one recorded.
		item = AttachItem(item);
		xfIndexMap.Add(key, item.GetExtendedIndex());
	}

	/// <summary>
	/// Gathers the distinct values of GetFormatIndex as keys, with -1 as a placeholder value, and
	/// needs at least one format for formats[0]. Only those fonts are added to the target.
	/// </summary>
	private Dictionary<int, int> MergeFonts(IList<ExtendedFormat2> formats)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("笺笷筏箍筄筜筂筞符笷笴筦筴笷筧筷箍筧笹笩筜筞筦筧筼笷", 4));
		}
		Dictionary<int, object> dictionary = new Dictionary<int, object>();
		int i = 0;
		for (int count = formats.Count; i < count; i++)
		{
			ExtendedFormat2 format = formats[i];
			dictionary[format.GetFormatIndex()] = -1;
		}
		XlsWorkbook sourceWorkbook = formats[0].GetWorkbook();
		XlsWorkbook targetWorkbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		XlsFontsCollection innerFonts = targetWorkbook.InnerFonts;
		ICollection<int> keys = dictionary.Keys;
		return innerFonts.AddRange(keys, sourceWorkbook.InnerFonts);
	}

	/// <summary>
	/// Empties the lookup too, so it holds no formats that the list no longer contains.
	/// </summary>
	protected override void OnClearComplete()
	{
		formatLookup.Clear();
	}

	/// <summary>
	/// Collects the distinct number-format indexes used and maps them into the target workbook's
	/// formats.
	/// </summary>
	private Dictionary<int, int> MergeNumberFormats(IList<ExtendedFormat2> formats)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("攄攆攑攚攖攔攈攓攖攧攆攓攆攆攑攖", 3));
		}
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		// An empty input gives an empty map; MergeFormats rejects a null one.
		if (formats.Count == 0)
		{
			return dictionary;
		}
		int i = 0;
		for (int count = formats.Count; i < count; i++)
		{
			ExtendedFormat2 format = formats[i];
			dictionary[format.GetNumberFormatIndex()] = -1;
		}
		ExtendedFormat2 first = formats[0];
		XlsWorkbook sourceWorkbook = first.GetWorkbook();
		XlsWorkbook targetWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		DefinedNameCollection innerFormats = targetWorkbook.InnerFormats;
		return innerFormats.BuildIndexMapFrom(dictionary, sourceWorkbook.InnerFormats);
	}
}
