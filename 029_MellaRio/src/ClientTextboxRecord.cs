/*
 * Keeps a textbox's children in msw, with a TextObjectFormat expected first and text-bearing
 * records after it. LookupString adds up the character counts of the records after the first until
 * it reaches the count from ReservedOffset10, then joins their text through CollectText.
 * CombineData takes as many trailing records as are needed to cover the byte count from
 * ReservedOffset12 and copies their data into one buffer. Children come from a delegate, either in
 * the constructor or in InitializeChildren. CollectOffsets hands them to the writer, so WriteBody
 * writes nothing itself.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

using MsoRecords = MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;

[CLSCompliant(false), MsoRecordAttribute(MsoRecords.msofbtClientTextbox)]
internal partial class ClientTextboxRecord : MsoRecordBase
{
	#region Properties

	public TextObjectFormat FirstChild
	{
		get
		{
			if (this.msw.Count > 0)
				return this.msw[0] as TextObjectFormat;

			return null;
		}
		set
		{
			// Inserts rather than replaces, so an existing first child moves to index 1 and is
			// then read as a text record.
			this.msw.Insert(0, value);
		}
	}

	public string LookupString()
	{
		TextObjectFormat refInfo = this.FirstChild;

		int iCount = (refInfo != null) ? refInfo.ReservedOffset10() : 0;
		int iRecords = this.msw.Count;

		if (iCount == 0)
			return null;

		if (iRecords <= 1)
			return null;

		int position = 0;
		int iPartNum = 1;

		while (position < iCount && iPartNum < iRecords)
		{
			BinaryRecord info = this.msw[iPartNum] as BinaryRecord;
			if (info == null || info.Data == null || info.Data.Length == 0)
				break;

			// The first data byte is a flag, and the length minus 1 leaves it out. For example,
			// Length 11 with a nonzero flag gives 5 two-byte characters, while a zero flag gives
			// 10.
			bool isUnicode = info.Data[0] != 0;
			int len = info.Length - 1;

			position += (isUnicode) ? (len / 2) : len;
			iPartNum++;
		}

		// iPartNum is one past the last record counted, so CollectText reads indices 1 through
		// iPartNum-1, and each of those passed the BinaryRecord check above.
		return this.CollectText(1, iPartNum);
	}

	private string CollectText(int iStart, int iEnd)
	{
		string result = string.Empty;

		for (int i = iStart; i < iEnd; i++)
		{
			BinaryRecord info = (BinaryRecord)this.msw[i];
			int len = info.Length;
			bool isUnicode = info.Data[0] != 0;
			int charCount = (isUnicode) ? ((len - 1) / 2) : (len - 1);

			result += info.ReadCharacters(0, charCount);
		}

		return result;
	}

	public byte[] CombineData()
	{
		TextObjectFormat refInfo = FirstChild;
		byte[] retBuff = null;
		BiffRecordRaw item;
		int copyLength;

		if (refInfo == null)
			return retBuff;

		int len = FirstChild.ReservedOffset12();
		int position = 0;
		int count = this.msw.Count;
		int start = count - 1;

		// Walks back from the last child until the summed lengths cover len. For example, with len
		// 10 and two trailing records of length 6, the loop stops with start at count-3.
		while (position < len && start >= 0)
		{
			item = msw[start];
			position += item.Length;
			start--;
		}

		// When len is 0 or less the buffer is null, and the copy loop then breaks at once because
		// len - position is not positive.
		if (len > 0)
			retBuff = new byte[len];
		else
			retBuff = null;

		position = 0;

		for (int i = start + 1; i < count; i++)
		{
			item = msw[i];
			// The copy is limited by the room left, so the last record may be cut short. In the
			// example above the first record copies 6 bytes and the second only 4.
			copyLength = Math.Min(Math.Min(item.Length, item.Data.Length), len - position);
			if (copyLength <= 0)
				break;

			Buffer.BlockCopy(item.Data, 0, retBuff, position, copyLength);
			position += copyLength;
		}

		return retBuff;
	}

	public BiffRecordRaw[] GetChildrenArray()
	{
		if (this.msw == null)
			return null;

		return this.msw.ToArray();
	}

	#endregion
	#region Initialization

	public ClientTextboxRecord(MsoRecordBase parent)
		: base(parent)
	{
		this.msw = new List<BiffRecordRaw>(3);
	}
	public ClientTextboxRecord(MsoRecordBase parent, byte[] arrRecordData, int iOffset)
		: base(parent, arrRecordData, iOffset)
	{
		this.msw = new List<BiffRecordRaw>(3);
	}
	public ClientTextboxRecord(MsoRecordBase parent, byte[] arrRecordData, int iOffset, BlipOptions delegOnGetRecords)
		: base(parent, arrRecordData, iOffset, delegOnGetRecords)
	{
		this.msw = new List<BiffRecordRaw>(3);

		// The delegate is called at once; a null result throws, while an empty array leaves the
		// record with no children.
		BiffRecordRaw[] recs = delegOnGetRecords();
		if (recs == null)
			throw new ArgumentException("delegOnGetRecords doesnt return a valid array of records");

		this.msw.Clear();
		this.msw.AddRange(recs);
	}

	#endregion
	#region Methods

	public override void CollectOffsets(System.IO.Stream stream, int iBias, List<int> arrLength,
	   List<List<BiffRecordRaw>> l2dFields)
	{
		this.m_iLength = 0;
		if (arrLength != null && l2dFields != null)
		{
			// Records only an offset of iBias, because this record's own length is zero, and
			// passes the child list on so the writer emits the children. Nothing is registered
			// unless both lists are given.
			arrLength.Add(this.m_iLength + iBias);
			l2dFields.Add(this.msw);
		}
	}
	public override void WriteBody(System.IO.Stream stream)
	{
	}
	protected override object CloneRecord()
	{
		ClientTextboxRecord copy = (ClientTextboxRecord)base.CloneRecord();
		copy.msw = ArrayCopier.was(this.msw);

		return copy;
	}
	public override void InitializeChildren()
	{
		// Replaces all current children with the records from the delegate returned by esd.
		BiffRecordRaw[] recs = this.esd().Invoke();
		if (recs == null)
			throw new ArgumentException("delegOnGetRecords doesnt return a valid array of records");

		this.msw.Clear();
		this.msw.AddRange(recs);
	}
	public void AddChild(BiffRecordRaw rc)
	{
		// Appended records count as data in CombineData, because it reads from the end of the
		// list.
		this.msw.Add(rc);
	}

	#endregion
}
