/*
 * Holds a list of page item entries, each made of three values, decoded from and encoded to the
 * record's raw bytes at six bytes per entry, and deep-copied on Clone.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.PageItem)]
[CLSCompliant(false)]
internal partial class PageItemsRecord : RawDataRecord, ICloneable
{
	public PageItemsRecord()
	{
		pbw = new List<PageItemEntry>();
	}
	public PageItemsRecord(int reserve)
		: base(reserve)
	{
		pbw = new List<PageItemEntry>();
	}

	public List<PageItemEntry> Items
	{
		get
		{
			return pbw;
		}
	}

	public override void AfterDataLoaded()
	{
		int offset = 0;
		// Each pass reads three 2-byte slots, so a length of 12 yields two entries and a length of
		// 0 leaves the list empty.
		while (offset < m_iLength)
		{
			PageItemEntry entry = new PageItemEntry();
			entry.pby = __n6b51d431df5d7f141cbececc(offset);
			offset += 2;
			entry.pbz = __n6b51d431df5d7f141cbececc(offset);
			offset += 2;
			entry.pca = __n6b51d431df5d7f141cbececc(offset);
			offset += 2;
			pbw.Add(entry);
		}
	}

	public override void InfillInternalData(ExcelVersion version)
	{
		int count = pbw.Count;
		// m_iLength also serves as the write offset and ends at count * 6, so three entries give
		// 18 bytes.
		m_iLength = 0;
		eqs = new byte[count * 6];
		for (int i = 0; i < count; i++)
		{
			PageItemEntry entry = pbw[i];
			__n5feceb66ffc86f38d952786c(m_iLength, entry.pby);
			m_iLength += 2;
			__n5feceb66ffc86f38d952786c(m_iLength, entry.pbz);
			m_iLength += 2;
			__n5feceb66ffc86f38d952786c(m_iLength, entry.pca);
			m_iLength += 2;
		}
	}

	public override object Clone()
	{
		PageItemsRecord copy = (PageItemsRecord)base.Clone();
		// A new list of entry copies keeps the clone from sharing the list or its entries with
		// this record.
		copy.pbw = new List<PageItemEntry>();
		int count = pbw.Count;
		for (int i = 0; i < count; i++)
		{
			copy.pbw.Add(pbw[i].Copy());
		}
		return copy;
	}

	internal partial class PageItemEntry
	{
		internal PageItemEntry Copy()
		{
			return (PageItemEntry)MemberwiseClone();
		}
	}
}
