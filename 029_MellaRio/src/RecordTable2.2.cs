/*
 * Keeps an ordered list of CellStyle2 entries for one worksheet and one AxisKind2 value, and moves
 * entries into it from whichever table of the worksheet's TableGroup held them before. AddRecord
 * and InsertRecord reject a null entry or one whose ooh.kind is set, and return the current
 * position when the entry already carries this table's kind. Otherwise they run a per-kind check
 * and call ValidateRecord against a size limit. They then detach the entry through ReleaseRecord,
 * or call opk when it had no kind, before setting oos and storing it. Chart tables instead store a
 * new CellStyle2 built from the entry, and lookups go by reference or by opy() name ignoring case.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordTable2
{
	/// <summary>
	/// ArrayList is untyped, so every read casts to CellStyle2 and any other object stored here
	/// would make those casts throw InvalidCastException.
	/// </summary>
	internal ArrayList records=new ArrayList();
	internal Worksheet3 worksheet=null;
	/// <summary>
	/// Chooses the branch taken by AddRecord and InsertRecord; None makes both throw and makes
	/// RemoveRecord do nothing. Only the first constructor sets it, so the other two leave it None.
	/// </summary>
	internal AxisKind2 kind=AxisKind2.None;
	internal int state=0;
	internal RecordTable2(Worksheet3 sheet,AxisKind2 tableKind)
	{
		worksheet=sheet;
		kind=tableKind;
	}
	/// <summary>
	/// Builds FieldCount entries but takes oon from Fields only while the index is below
	/// Fields.Count: with FieldCount 5 and 3 fields, entries 3 and 4 keep the oon CellStyle2 gives
	/// them.
	/// </summary>
	internal RecordTable2(Worksheet3 sheet,ArrayTable table)
	{
		worksheet=sheet;
		int num=0;
		while (num<table.FieldCount)
		{
			CellStyle2 style=new CellStyle2(this);
			if (num<table.Fields.Count)
			{
				style.oon=(SharedFormulaRecord)table.Fields[num];
			}
			style.opi(num);
			records.Add(style);
			num++;
		}
	}
	/// <summary>
	/// Builds count entries, each with its own new SharedFormulaRecord over the same table; a count
	/// of zero or less leaves the list empty.
	/// </summary>
	internal RecordTable2(Worksheet3 sheet,ArrayTable table,int count)
	{
		worksheet=sheet;
		int num=0;
		while (num<count)
		{
			CellStyle2 style=new CellStyle2(this);
			style.oon=new SharedFormulaRecord(table);
			style.opi(num);
			records.Add(style);
			num++;
		}
	}
	/// <summary>
	/// RecordCount() is read before Add, so opi receives the index the entry lands at, for example
	/// 4 when the table holds 4 entries.
	/// </summary>
	internal void AppendEntry(SharedFormulaRecord entry)
	{
		CellStyle2 style=new CellStyle2(this);
		style.ooi.aqem=0;
		style.ooj.tto=13328;
		style.oon=entry;
		style.opi(RecordCount());
		records.Add(style);
	}
	public AxisKind2 GetDefaultFlag()
	{
		return kind;
	}
	public int RecordCount()
	{
		return records.Count;
	}
	/// <summary>
	/// Out-of-range indexes throw ArgumentOutOfRangeException from ArrayList.
	/// </summary>
	public CellStyle2 this[int index]
	{
		get
		{
			return (CellStyle2)records[index];
		}
	}
	/// <summary>
	/// Returns the first entry whose opy() matches ignoring case, or null; entries with a null
	/// opy() are skipped, and a null name throws NullReferenceException at the first non-null opy()
	/// it is compared with.
	/// </summary>
	public CellStyle2 this[string name]
	{
		get
		{
			CellStyle2 result=null;
			foreach (CellStyle2 item in records)
			{
				if (item.opy()!=null && item.opy().ToUpper().Equals(name.ToUpper()))
				{
					result=item;
					break;
				}
			}
			return result;
		}
	}
	internal void EnsureCapacity(int index)
	{
	}
	/// <summary>
	/// Counts the entries whose opa flag is true.
	/// </summary>
	internal int CountActiveRecords()
	{
		int num=0;
		int num2=0;
		CellStyle2 style;
		while (num2<records.Count)
		{
			style=(CellStyle2)records[num2++];
			if (!style.opa)
			{
				continue;
			}
			num++;
		}
		return num;
	}
	/// <summary>
	/// Returns without checks when zalnenor() or opq() is true or oon is null. If items already
	/// exists, only its count is compared with limit. Otherwise an anchored entry throws,
	/// ItemStoreData.oro runs when present, and anchoring and item count are checked again after
	/// that call.
	/// </summary>
	private void ValidateRecord(CellStyle2 record,int limit)
	{
		if (record.zalnenor())
		{
			return;
		}
		if (record.opq())
		{
			return;
		}
		SharedFormulaRecord entry=record.oon;
		if (entry==null)
		{
			return;
		}
		if (entry.items!=null)
		{
			if (entry.items.Count>limit)
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 15));
			}
			return;
		}
		if (entry.IsAnchored())
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 15));
		}
		if (entry.Owner().ItemStoreData!=null)
		{
			entry.Owner().ItemStoreData.oro(entry);
		}
		if (entry.IsAnchored())
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 15));
		}
		if (entry.items!=null && entry.items.Count>limit)
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 15));
		}
	}
	/// <summary>
	/// Returns the entry's index in this table, or -1 for kinds no case handles.
	/// </summary>
	public int AddRecord(CellStyle2 record)
	{
		if (record == null)
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("«∳♅⇈", 10));
		}
		if (record.ooh.kind!=AxisKind2.None)
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 10));
		}
		// oos holds the kind of the table that now owns the entry; when it equals this table's
		// kind nothing changes and the current position is returned, which is -1 if the entry is
		// not in this list.
		AxisKind2 previousKind=record.oos;
		if (kind==previousKind)
		{
			return IndexOfRecord(record);
		}
		// Cleared on every path past this point, including the ones that later throw.
		worksheet.enp=false;
		switch (kind)
		{
		case AxisKind2.None:
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 10));
		case AxisKind2.Sheet:
		{
			if (!record.oqi())
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 10));
			}
			// Sheet tables run ValidateRecord only when aczl() is false.
			if (!worksheet.emy.rlm.jso().aczl())
			{
				ValidateRecord(record,32767);
			}
			// An entry that already has a kind is first taken out of its old table; an entry
			// without one goes through opk instead.
			if (previousKind!=AxisKind2.None)
			{
				ReleaseRecord(record);
			}
			else
			{
				record.opk();
			}
			record.oos=kind;
			int num=records.Add(record);
			EnsureCapacity(num);
			return num;
		}
		case AxisKind2.DialogSheet:
		{
			if (!record.oqe())
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 10));
			}
			// The limit is 16383 when aczl() is true and 255 otherwise.
			int limit;
			if (worksheet.emy.rlm.jso().aczl())
			{
				limit=16383;
			}
			else
			{
				limit=255;
			}
			ValidateRecord(record,limit);
			if (previousKind!=AxisKind2.None)
			{
				ReleaseRecord(record);
			}
			else
			{
				record.opk();
			}
			record.oos=kind;
			records.Add(record);
			return RecordCount()-1;
		}
		case AxisKind2.SpecialSheet:
		{
			if (!record.oqj())
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 10));
			}
			if (record.oor!=null)
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 10));
			}
			ValidateRecord(record,32767);
			if (previousKind!=AxisKind2.None)
			{
				ReleaseRecord(record);
			}
			else
			{
				record.opk();
			}
			// With 3 entries, RecordCount()+1 is 4: an enh of 3 becomes 5, an enh of 4 becomes 5,
			// and an enh of 6 stays 6.
			if (RecordCount()+1>worksheet.enh)
			{
				worksheet.enh+=2;
			}
			else if (RecordCount()+1==worksheet.enh)
			{
				worksheet.enh++;
			}
			record.oop=new RecordLink(record);
			record.oos=kind;
			records.Add(record);
			return RecordCount()-1;
		}
		// The original entry is not stored and its oos is not set; the copy goes in, opi gets the
		// index Add returns, and anwf is then called with that last index.
		case AxisKind2.Chart:
		{
			record.opl(true);
			CellStyle2 copy=new CellStyle2(this,record);
			copy.opi(records.Add(copy));
			anwf(true,RecordCount()-1);
			return RecordCount()-1;
		}
		default:
			return -1;
		}
	}
	/// <summary>
	/// Runs the same checks as AddRecord but places the entry at index; the Sheet case always
	/// validates with 32767 and returns index.
	/// </summary>
	internal int InsertRecord(CellStyle2 record,int index)
	{
		if (record == null)
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("«∳♅⇈", 4));
		}
		if (record.ooh.kind!=AxisKind2.None)
		{
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
		}
		AxisKind2 previousKind=record.oos;
		if (kind==previousKind)
		{
			return IndexOfRecord(record);
		}
		worksheet.enp=false;
		switch (kind)
		{
		case AxisKind2.None:
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
		case AxisKind2.Sheet:
		{
			if (!record.oqi())
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
			}
			ValidateRecord(record,32767);
			if (previousKind!=AxisKind2.None)
			{
				ReleaseRecord(record);
			}
			else
			{
				record.opk();
			}
			record.oos=kind;
			records.Insert(index,record);
			EnsureCapacity(index);
			return index;
		}
		case AxisKind2.DialogSheet:
		{
			if (!record.oqe())
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
			}
			int limit;
			if (worksheet.emy.rlm.jso().aczl())
			{
				limit=16383;
			}
			else
			{
				limit=255;
			}
			ValidateRecord(record,limit);
			if (previousKind!=AxisKind2.None)
			{
				ReleaseRecord(record);
			}
			else
			{
				record.opk();
			}
			record.oos=kind;
			records.Insert(index,record);
			return RecordCount()-1;
		}
		case AxisKind2.SpecialSheet:
		{
			if (!record.oqj())
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
			}
			if (record.oor!=null)
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
			}
			ValidateRecord(record,32767);
			if (previousKind!=AxisKind2.None)
			{
				ReleaseRecord(record);
			}
			else
			{
				record.opk();
			}
			if (RecordCount()+1>worksheet.enh)
			{
				worksheet.enh+=2;
			}
			else if (RecordCount()+1==worksheet.enh)
			{
				worksheet.enh++;
			}
			record.oop=new RecordLink(record);
			record.oos=kind;
			records.Insert(index,record);
			return RecordCount()-1;
		}
		case AxisKind2.Chart:
		{
			// Unlike AddRecord, the Chart case here also rejects an entry whose oor is set.
			if (record.oor!=null)
			{
				throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
			}
			record.opl(true);
			CellStyle2 copy=new CellStyle2(this,record);
			copy.opi(records.Add(copy));
			anwf(true,RecordCount()-1);
			return RecordCount()-1;
		}
		default:
			return -1;
		}
	}
	/// <summary>
	/// Adds the entry with no checks and without setting oos or calling opi.
	/// </summary>
	internal void AppendRecord(CellStyle2 record)
	{
		records.Add(record);
	}
	/// <summary>
	/// Chart tables clear opl on the entry instead of resetting its kind; oos is reset to None even
	/// when the entry was not in the list, since ArrayList.Remove ignores missing items.
	/// </summary>
	internal void RemoveRecord(CellStyle2 record)
	{
		if (kind==AxisKind2.None)
		{
			return;
		}
		worksheet.enp=false;
		records.Remove(record);
		if (kind==AxisKind2.Chart)
		{
			record.opl(false);
			return;
		}
		record.oos=AxisKind2.None;
	}
	/// <summary>
	/// Matches by reference, not by value, and returns -1 when the entry is absent.
	/// </summary>
	internal int IndexOfRecord(CellStyle2 record)
	{
		CellStyle2 style=null;
		int num=-1;
		{
			IEnumerator enumerator=records.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					style=(CellStyle2)enumerator.Current;
					num++;
					if (style==record)
					{
						return num;
					}
				}
			}
			finally
			{
				IDisposable disposable;
				IDisposable disposable2=(disposable=(enumerator as IDisposable));
				if (disposable2!=null)
				{
					disposable.Dispose();
				}
			}
		}
		return -1;
	}
	/// <summary>
	/// Uses the same match as the string indexer, but a null name returns null instead of throwing.
	/// </summary>
	internal object FindRecordByName(string name)
	{
		object result=null;
		if (name!=null)
		{
			CellStyle2 style=null;
			IEnumerator enumerator=records.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					style=(CellStyle2)enumerator.Current;
					if (style.opy()==null || !style.opy().ToUpper().Equals(name.ToUpper()))
					{
						continue;
					}
					result=style;
					break;
				}
			}
			finally
			{
				IDisposable disposable;
				IDisposable disposable2=(disposable=(enumerator as IDisposable));
				if (disposable2!=null)
				{
					disposable.Dispose();
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Dispatches on the entry's current kind to the matching table in worksheet.emz and calls its
	/// RemoveRecord. SpecialSheet first sets oop.mib and then oop to null. Chart clears ooh and
	/// calls opl(false) on ooq. None and the four template-like kinds throw.
	/// </summary>
	internal void ReleaseRecord(CellStyle2 record)
	{
		TableGroup group=worksheet.emz;
		switch (record.oos)
		{
		default:
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 5));
		case AxisKind2.Sheet:
			group.jzz.RemoveRecord(record);
			break;
		case AxisKind2.DialogSheet:
			group.kaa.RemoveRecord(record);
			break;
		case AxisKind2.SpecialSheet:
			record.oop.mib=null;
			record.oop=null;
			group.kab.RemoveRecord(record);
			break;
		case AxisKind2.Chart:
			record.ooh=null;
			group.jzy.RemoveRecord(record);
			record.ooq.opl(false);
			break;
		case AxisKind2.ExcelList:
		case AxisKind2.WorkBookTemplate:
		case AxisKind2.WorkSheetTemplate:
		case AxisKind2.MacroSheet:
			throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 5));
		}
	}
}
