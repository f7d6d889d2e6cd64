/*
 * Holds a list of BIFF records as the content of a drawing client-data record, and writes no bytes
 * of its own. The provider constructor and Reset fill the list from a record provider and then
 * drop NoteRecord entries from its end. Marker and RecordArray read the list, and the Add methods
 * append to it. WriteContent passes the list and its stream offset back to the caller, so the
 * caller writes those records after this record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System.IO;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Charts;

/// <summary>
/// Represent a MS document.
/// It's a general MS record.
/// </summary>
[CLSCompliant(false)]
[MsoRecordTypeAttribute(MsoRecordType.msofbtClientData)]
internal partial class ClientDataRecord : MsoRecordBase
{
	// The records that follow the client data (OBJ first), which the constructors make and every member reads; no
	// rendering declares the field.
	private List<BiffRecordRaw> ankc;

	#region properties

	public ObjRecord2 Marker
	{
		get
		{
			// Only the first record is checked. An empty list, or a first record of any other
			// type, gives null.
			if (this.ankc.Count > 0)
			{
				object current = this.ankc[0];
				if (current is ObjRecord2)
				{
					return (ObjRecord2)current;
				}
			}
			return null;
		}
	}

	public BiffRecordRaw[] RecordArray
	{
		get
		{
			if (this.ankc == null)
			{
				return null;
			}
			// Returns a new array, so changing the array does not change the held list.
			return this.ankc.ToArray();
		}
	}

	#endregion

	#region	Methods

	#region Set

	public ClientDataRecord(MsoRecordBase parent)
		: base(parent)
	{
		this.ankc = new List<BiffRecordRaw>();
	}

	public ClientDataRecord(MsoRecordBase parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
		this.ankc = new List<BiffRecordRaw>();
	}

	public ClientDataRecord(MsoRecordBase parent, byte[] data, int offset, BiffRecordProvider _getDefaultRecords)
		: base(parent, data, offset, _getDefaultRecords)
	{
		this.ankc = new List<BiffRecordRaw>();
		// The provider is called once. A null result throws ArgumentException before the loop
		// below runs.
		BiffRecordRaw[] records = _getDefaultRecords();
		int totalCount;
		if (records != null)
		{
			this.ankc.Clear();
			this.ankc.AddRange(records);
			totalCount = this.ankc.Count - 1;
		}
		else
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 0x13));
		}
		// Removes NoteRecord entries from the end only and stops at the first record of another
		// type. For example, [Obj, Note, Txo, Note, Note] becomes [Obj, Note, Txo].
		while (totalCount >= 0)
		{
			BiffRecordRaw record = this.ankc[totalCount];
			if (record is NoteRecord)
			{
				this.ankc.RemoveAt(totalCount);
				totalCount--;
			}
			else
				break;
		}
	}

	#endregion

	#region Serialization

	public override void WriteContent(Stream A_0, int A_1, List<Int32> A_2, List<List<BiffRecordRaw>> A_3)
	{
		// The record has no content bytes, so its length is 0. The offset and the list are
		// appended to A_2 and A_3 together, so both lists keep the same index; if either is null,
		// nothing is recorded.
		m_iLength = 0;
		if (A_2 != null && A_3 != null)
		{
			A_2.Add(m_iLength + A_1);
			A_3.Add(this.ankc);
		}
	}

	public override void WriteContent(Stream A_0)
	{
		return;
	}
	#endregion

	#region Clone

	protected override object CloneImpl()
	{
		ClientDataRecord res = (ClientDataRecord)base.CloneImpl();
		// The clone's list comes from ArrayCloner, not from the base clone.
		res.ankc = ArrayCloner.CloneBiffRecordList(this.ankc);
		return res;
	}
	#endregion // Clone

	#region Update Offsets

	public override void Reset()
	{
		// Refills the list the same way as the provider constructor. A null result throws, and the
		// current list is left as it was.
		BiffRecordRaw[] records = this.Context.Invoke();
		if (records != null)
		{
			this.ankc.Clear();
			this.ankc.AddRange(records);
			for (int index = this.ankc.Count - 1; index >= 0; index--)
			{
				BiffRecordRaw raw = this.ankc[index];
				if (raw is NoteRecord)
				{
					this.ankc.RemoveAt(index);
				}
				else
					break;
			}
		}
		else
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 8));
		}
	}
	#endregion

	/// <summary>
	/// Adds <paramref name="A_0"/> to this instance.
	/// </summary>
	/// <param name="A_0">Record to add</param>
	public void AddRecord(BiffRecordRaw A_0)
	{
		this.ankc.Add(A_0);
	}

	public void AddRecords(ICollection<BiffRecordRaw> A_0)
	{
		this.ankc.AddRange(A_0);
	}

	public void AddRecordList(IList A_0)
	{
		int index = 0;
		for (int count = A_0.Count; index < count; index++)
		{
			// The as cast turns an item that is not a BiffRecordRaw into a null entry in the list.
			this.ankc.Add(A_0[index] as BiffRecordRaw);
		}
	}

	#endregion
}
