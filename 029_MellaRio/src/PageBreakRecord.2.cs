/*
 * Keeps a BIFF page-break record as a list of PageBreakItem entries, each stored as three 16-bit
 * values taking 6 bytes. ParseBody reads 6-byte groups from the record data into the list.
 * __n5feceb66ffc86f38d952786c(ExcelVersion) rebuilds drx from the list and sets m_iLength. Cloning
 * gives the copy its own list of memberwise item copies.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Summary description for PageBreakRecord.
/// </summary>
[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.PageItem)]
internal partial class PageBreakRecord : BiffRecordBase3, ICloneable
{
	#region Properties

	public List<PageBreakItem> PageBreaks
	{
		get { return this.anjj; }
	}
	#endregion

	#region Methods

	#region Set

	public PageBreakRecord()
	{
		this.anjj = new List<PageBreakItem>();
	}

	public PageBreakRecord(int rowBreaks)
		: base(rowBreaks)
	{
		this.anjj = new List<PageBreakItem>();
	}

	#endregion

	#region Set data members

	public override void ParseBody()
	{
		int currentOffset = 0;

		// Adds to the current list without clearing it. For example, an m_iLength of 12 reads
		// items at offsets 0 and 6.
		while (currentOffset < this.m_iLength)
		{
			PageBreakItem b = new PageBreakItem();

			b.anjl = this.__n6b51d431df5d7f141cbececc(currentOffset);
			currentOffset += 2;
			b.anjm = this.__n6b51d431df5d7f141cbececc(currentOffset);
			currentOffset += 2;
			b.anjn = this.__n6b51d431df5d7f141cbececc(currentOffset);
			currentOffset += 2;
			anjj.Add(b);
		}
	}

	public override void __n5feceb66ffc86f38d952786c(ExcelVersion A_0)
	{
		int count = this.anjj.Count;

		this.m_iLength = 0;
		// The buffer is exactly count * 6 bytes, and m_iLength serves as the write cursor. Three
		// items give 18 bytes and an m_iLength of 18; an empty list gives 0.
		this.drx = new byte[count * 6];

		for (int currentIndex = 0; currentIndex < count; currentIndex++)
		{
			PageBreakItem b = this.anjj[currentIndex];

			this.__n5feceb66ffc86f38d952786c(this.m_iLength, b.anjl);
			this.m_iLength += 2;
			this.__n5feceb66ffc86f38d952786c(this.m_iLength, b.anjm);
			this.m_iLength += 2;
			this.__n5feceb66ffc86f38d952786c(this.m_iLength, b.anjn);
			this.m_iLength += 2;
		}
	}

	#endregion

	#region cloneability

	public override object __n5feceb66ffc86f38d952786c()
	{
		PageBreakRecord b = (PageBreakRecord)base.Clone();

		// Replaces the list the clone received, so adding to or removing from one list does not
		// affect the other.
		b.anjj = new List<PageBreakItem>();

		int num1 = 0;
		int num2 = this.anjj.Count;

		while (num1 < num2)
		{
			PageBreakItem b2 = this.anjj[num1];
			b.anjj.Add(b2.CloneItem());
			++num1;
		}

		return b;
	}

	#endregion
	#endregion

	internal partial class PageBreakItem
	{
		internal PageBreakItem CloneItem()
		{
			// Copies the item's fields shallowly.
			return (PageBreakItem)this.MemberwiseClone();
		}
	}
}
