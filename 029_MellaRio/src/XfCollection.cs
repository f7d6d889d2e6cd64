using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class XfCollection : CollectionExtended<XlsExtendedFormat>, ICloneParent
{
	private Dictionary<XlsExtendedFormat, XlsExtendedFormat> m_uniqueFormats;

	internal XfCollection(IApplicationContext owner, object parent)
		: base(owner, parent)
	{
		m_uniqueFormats = new Dictionary<XlsExtendedFormat, XlsExtendedFormat>();
	}

	public XlsExtendedFormat this[int index]
	{
		get
		{
			if (index >= 0 && index < Count)
			{
				return InnerList[index];
			}
			throw new ArgumentOutOfRangeException("index");
		}
	}

	[SpecialName]
	internal XlsWorkbook GetWorkbook()
	{
		return this[0].GetParentWorkbook();
	}

	public XlsExtendedFormat Intern(XlsExtendedFormat format)
	{
		bool addToList = true;
		if (format == null)
		{
			throw new ArgumentNullException("record");
		}
		if (m_uniqueFormats.ContainsKey(format))
		{
			XlsExtendedFormat original = format;
			format = m_uniqueFormats[format];
			if (GetWorkbook().Version == ExcelVersion.Version97to2003 && format.GetInternalIndex() != 0 && format.GetInternalIndex() < 15)
			{
				format = original;
			}
			else
			{
				addToList = false;
			}
		}
		else
		{
			XlsWorkbook xlsWorkbook = (Count > 0) ? GetWorkbook() : format.GetParentWorkbook();
			if (Count >= xlsWorkbook.MaxXFCount)
			{
				throw new ApplicationException("Added too many styles");
			}
			m_uniqueFormats.Add(format, format);
		}
		if (addToList)
		{
			format.SetInternalIndex((ushort)List.Count);
			base.Add(format);
		}
		return format;
	}

	public XlsExtendedFormat AppendItem(XlsExtendedFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException("record");
		}
		if (!m_uniqueFormats.ContainsKey(format))
		{
			m_uniqueFormats.Add(format, format);
		}
		format.SetInternalIndex((ushort)List.Count);
		base.Add(format);
		return format;
	}

	public int MapIndex(XlsExtendedFormat format, Dictionary<int, int> indexMap)
	{
		if (format == null)
		{
			throw new ArgumentNullException("xf");
		}
		if (indexMap == null)
		{
			throw new ArgumentNullException("indexMap");
		}
		int index = format.GetInternalIndex();
		if (index < Count && ReferenceEquals(this[index], format))
		{
			return index;
		}
		XlsExtendedFormat copy = format.CloneInternal(this);
		int parentIndex = copy.GetMaxXfIndex();
		if (indexMap.ContainsKey(parentIndex))
		{
			parentIndex = indexMap[parentIndex];
		}
		copy.SetDataIndex(parentIndex);
		copy = Intern(copy);
		return copy.GetInternalIndex();
	}

// called by nothing built (no built file makes an XfCollection); MergeRecord needs XlsExtendedFormat.GetExtFormats, whose workbook list is XfRecordCollection
#if MELLARIO_XFCOLLECTION_MERGE_UNUSED
	public Dictionary<int, int> MergeWorkbookStyles(IList<XlsExtendedFormat> formats, out Dictionary<int, int> fontIndexes)
	{
		int num = 0;
		if (formats == null)
		{
			throw new ArgumentNullException("XFRecords");
		}
		fontIndexes = null;
		if (ReferenceEquals(formats, this))
		{
			return null;
		}
		num = formats.Count;
		if (num == 0)
		{
			return null;
		}
		XlsWorkbook xlsWorkbook = formats[0].GetParentWorkbook();
		XlsWorkbook xlsWorkbook2 = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (xlsWorkbook2 == null)
		{
			throw new ArgumentNullException("targetWorkbook");
		}
		fontIndexes = xlsWorkbook2.InnerFonts.AddRange(xlsWorkbook.InnerFonts);
		Dictionary<int, int> inXF = xlsWorkbook2.InnerFormats.BuildIndexMap(xlsWorkbook.InnerFormats);
		return MergeRecords(formats, fontIndexes, inXF);
	}

	public Dictionary<int, int> MergeAll(IList<XlsExtendedFormat> formats)
	{
		if (formats == null)
		{
			throw new ArgumentNullException("XFRecords");
		}
		Dictionary<int, int> inFonts = MergeFonts(formats);
		Dictionary<int, int> inXF = MergeFormats(formats);
		return MergeRecords(formats, inFonts, inXF);
	}
#endif

	public void CollectIndexes(Dictionary<int, object> usedStyles, IList<XlsExtendedFormat> xfRecords, int index)
	{
		if (usedStyles == null)
		{
			throw new ArgumentNullException("usedStyles");
		}
		if (xfRecords == null)
		{
			throw new ArgumentNullException("xfRecords");
		}
		if (!usedStyles.ContainsKey(index))
		{
			usedStyles.Add(index, null);
			XlsExtendedFormat xf = this[index];
			xfRecords.Add(xf);
			if (xf.IsCustomXf())
			{
				CollectIndexes(usedStyles, xfRecords, xf.GetMaxXfIndex());
			}
		}
	}

	public XlsExtendedFormat MergeBorders(int index, int prevIndex)
	{
		if (index < 0 || index >= Count)
		{
			throw new ArgumentOutOfRangeException("prevIndex");
		}
		if (prevIndex < 0 || prevIndex >= Count)
		{
			throw new ArgumentOutOfRangeException("prevIndex");
		}
		if (index == prevIndex)
		{
			return (XlsExtendedFormat)this[index].CloneObject();
		}
		XlsExtendedFormat xf = this[index];
		XlsExtendedFormat prevXf = this[prevIndex];
		XlsExtendedFormat result = (XlsExtendedFormat)xf.CloneObject();
		IBorder iBorder;
		IBorder iBorder2;
		if (!prevXf.GetIncludeBorder())
		{
			XlsExtendedFormat parentXf = this[prevXf.GetMaxXfIndex()];
			iBorder = parentXf.GetBorders()[BordersLineType.EdgeRight];
			iBorder2 = parentXf.GetBorders()[BordersLineType.EdgeBottom];
		}
		else
		{
			iBorder = prevXf.GetBorders()[BordersLineType.EdgeRight];
			iBorder2 = prevXf.GetBorders()[BordersLineType.EdgeBottom];
		}
		IBorder iBorder3 = result.GetBorders()[BordersLineType.EdgeRight];
		iBorder3.OColor.CopyFrom(iBorder.OColor, true);
		iBorder3.LineStyle = iBorder.LineStyle;
		iBorder3 = result.GetBorders()[BordersLineType.EdgeBottom];
		iBorder3.OColor.CopyFrom(iBorder2.OColor, true);
		iBorder3.LineStyle = iBorder2.LineStyle;
		return result;
	}

	public Dictionary<int, int> CompactFrom(int fromIxf)
	{
		int num = Count;
		if (fromIxf < 0)
		{
			return null;
		}
		if (fromIxf > num)
		{
			return null;
		}
		SortedList<int, XlsExtendedFormat> sortedList = new SortedList<int, XlsExtendedFormat>();
		XlsExtendedFormat xf = this[fromIxf];
		m_uniqueFormats.Remove(xf);
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		InnerList[fromIxf] = null;
		dictionary[fromIxf] = 0;
		for (int i = 0; i < num; i++)
		{
			xf = this[i];
			if (xf != null && xf.GetMaxXfIndex() == fromIxf)
			{
				m_uniqueFormats.Remove(xf);
				xf.SetDataIndex(0);
				xf.SyncRecordFields();
				sortedList.Add(i, null);
			}
		}
		int count = sortedList.Count;
		IList<int> keys = sortedList.Keys;
		for (int j = 0; j < count; j++)
		{
			int key = keys[j];
			xf = this[key];
			if (xf == null)
			{
				continue;
			}
			XlsExtendedFormat value;
			if (m_uniqueFormats.TryGetValue(xf, out value))
			{
				sortedList[key] = value;
				InnerList[key] = null;
				continue;
			}
			m_uniqueFormats.Add(xf, xf);
			sortedList[key] = xf;
		}
		num = Count;
		int removed = 0;
		for (int k = 0; k < num; k++)
		{
			xf = this[k];
			if (xf == null)
			{
				removed++;
				continue;
			}
			int newIndex = k - removed;
			dictionary.Add(k, newIndex);
			xf.SetInternalIndex((ushort)newIndex);
		}
		keys = sortedList.Keys;
		for (int l = 0; l < count; l++)
		{
			int key = keys[l];
			dictionary[key] = sortedList[key].GetInternalIndex();
		}
		for (int m = 0; m < num; m++)
		{
			xf = this[m];
			if (xf == null)
			{
				continue;
			}
			int parentIndex = xf.GetMaxXfIndex();
			if (parentIndex != 4095 && dictionary.ContainsKey(m))
			{
				xf.SetDataIndex((ushort)dictionary[parentIndex]);
			}
		}
		for (int n = 0; n < num; n++)
		{
			if (this[n] == null)
			{
				InnerList.RemoveAt(n);
				num--;
				n--;
			}
		}
		return dictionary;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException("parent");
		}
		XfCollection collection = (XfCollection)base.Clone(parent);
		List<XlsExtendedFormat> list = collection.InnerList;
		int i = 0;
		for (int count = list.Count; i < count; i++)
		{
			XlsExtendedFormat xf = list[i];
			if (!m_uniqueFormats.ContainsKey(xf))
			{
				m_uniqueFormats.Add(xf, xf);
			}
			xf.SetInternalIndex(i);
		}
		return collection;
	}

	public void ReindexFrom(int index)
	{
		if (Count <= 0)
		{
			return;
		}
		XlsWorkbook xlsWorkbook = this[0].GetParentWorkbook();
		int maxXFCount = xlsWorkbook.MaxXFCount;
		List<XlsExtendedFormat> innerList = InnerList;
		int num = innerList.Count;
		if (num >= index)
		{
			innerList.RemoveRange(index - 1, num - index);
		}
		int i = 0;
		int count = Count;
		for (; i < count; i++)
		{
			XlsExtendedFormat xf = innerList[i];
			if (xf.GetMaxXfIndex() == maxXFCount)
			{
				xf.SetDataIndex(index);
			}
		}
		xlsWorkbook.UpdateXFIndexes(index);
	}

	internal void ReplaceAt(int index, XlsExtendedFormat format)
	{
		if (index >= Count)
		{
			throw new ArgumentOutOfRangeException("record");
		}
		if (format == null)
		{
			throw new ArgumentNullException("record");
		}
		XlsExtendedFormat xf = this[index];
		m_uniqueFormats.Remove(xf);
		InnerList[index] = format;
		m_uniqueFormats.Add(format, format);
	}

// called by nothing built (no built file makes an XfCollection); MergeRecord needs XlsExtendedFormat.GetExtFormats, whose workbook list is XfRecordCollection
#if MELLARIO_XFCOLLECTION_MERGE_UNUSED
	private Dictionary<int, int> MergeRecords(IList<XlsExtendedFormat> formats, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
	{
		if (formats == null)
		{
			throw new ArgumentNullException("XFRecords");
		}
		if (fontIndexes == null)
		{
			throw new ArgumentNullException("indexInFonts");
		}
		if (formatIndexes == null)
		{
			throw new ArgumentNullException("indexInFormats");
		}
		int count = formats.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
		for (int i = 0; i < count; i++)
		{
			XlsExtendedFormat xf = formats[i];
			int key = xf.GetInternalIndex();
			if (!dictionary.ContainsKey(key))
			{
				MergeRecord(xf, dictionary, fontIndexes, formatIndexes);
			}
		}
		return dictionary;
	}

	private void MergeRecord(XlsExtendedFormat record, Dictionary<int, int> indexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
	{
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		if (indexes == null)
		{
			throw new ArgumentNullException("indexInFonts");
		}
		XfCollection sourceFormats = record.GetExtFormats();
		int parentIndex = record.GetMaxXfIndex();
		if (record.IsCustomXf())
		{
			if (!indexes.ContainsKey(parentIndex))
			{
				MergeRecord(sourceFormats[parentIndex], indexes, fontIndexes, formatIndexes);
			}
			parentIndex = indexes[parentIndex];
		}
		int oldIndex = record.GetInternalIndex();
		XlsExtendedFormat copy = record.CloneInternal(this);
		int formatIndex = record.GetRecord().FormatIndex;
		int fontIndex = record.GetRecord().FontIndex;
		if (record.IsCustomXf())
		{
			copy.SetDataIndex(parentIndex);
		}
		copy.GetRecord().FontIndex = (ushort)fontIndexes[fontIndex];
		if (formatIndexes != null && formatIndexes.ContainsKey(formatIndex))
		{
			formatIndex = formatIndexes[formatIndex];
			copy.GetRecord().FormatIndex = (ushort)formatIndex;
		}
		copy = Intern(copy);
		indexes.Add(oldIndex, copy.GetInternalIndex());
	}
#endif

	private Dictionary<int, int> MergeFonts(IList<XlsExtendedFormat> formats)
	{
		if (formats == null)
		{
			throw new ArgumentNullException("XFRecords");
		}
		Dictionary<int, object> dictionary = new Dictionary<int, object>();
		int i = 0;
		int count = formats.Count;
		for (; i < count; i++)
		{
			XlsExtendedFormat xf = formats[i];
			dictionary[xf.GetXfIndex()] = -1;
		}
		XlsWorkbook xlsWorkbook = formats[0].GetParentWorkbook();
		XlsWorkbook xlsWorkbook2 = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		XlsFontsCollection xlsFontsCollection = xlsWorkbook2.InnerFonts;
		return xlsFontsCollection.AddRange(dictionary.Keys, xlsWorkbook.InnerFonts);
	}

	protected override void OnClearComplete()
	{
		m_uniqueFormats.Clear();
	}

	private Dictionary<int, int> MergeFormats(IList<XlsExtendedFormat> formats)
	{
		int num = 0;
		if (formats == null)
		{
			throw new ArgumentNullException("XFRecords");
		}
		num = formats.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		if (num == 0)
		{
			return dictionary;
		}
		for (int i = 0; i < num; i++)
		{
			XlsExtendedFormat xf = formats[i];
			int key = xf.GetNumberFormatIndex();
			dictionary[key] = -1;
		}
		XlsWorkbook xlsWorkbook = formats[0].GetParentWorkbook();
		XlsWorkbook xlsWorkbook2 = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		return xlsWorkbook2.InnerFormats.BuildIndexMapFrom(dictionary, xlsWorkbook.InnerFormats);
	}
}
