/*
 * Stands for an Escher client text box that carries a list of BIFF records instead of its own
 * payload: a text-object head followed by records with the text and then the format runs. The list
 * is filled from a provider delegate at construction, or from Context on Reset. ReadText walks
 * forward from the head to gather TextLength characters, and JoinData walks back from the end to
 * gather FormatRunCount bytes of runs. WriteContent emits nothing itself; it reports its offset
 * and list so the caller can write them later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Collections;

[MsoRecordsAttribute(MsoRecords.msofbtClientTextbox)]
[CLSCompliant(false)]
internal partial class RecordContainer : EscherRecord
{
	// The records that follow the client text box (TXO first, then its CONTINUE records), which the members read and the
	// constructors make; no rendering declares the field.
	private List<BiffRecordRaw> records;

	[SpecialName]
	public TextObjectRecord GetHead()
	{
		if (records.Count <= 0)
		{
			return null;
		}
		return records[0] as TextObjectRecord;
	}

	[SpecialName]
	public void SetHead(TextObjectRecord value)
	{
		// Inserting shifts any current head down instead of replacing it.
		records.Insert(0, value);
	}

	[SpecialName]
	public string ReadText()
	{
		TextObjectRecord head = GetHead();
		int textLength = head != null ? head.TextLength : 0;
		int count = records.Count;
		// Returns null when there is no head, the text is empty, or the head has no followers.
		if (textLength == 0)
		{
			return null;
		}
		if (count > 1)
		{
			int read = 0;
			int index = 1;
			while (read < textLength && index < count)
			{
				BinaryRecord record = records[index] as BinaryRecord;
				if (record == null)
				{
					break;
				}
				byte[] data = record.Data;
				if (data == null || data.Length == 0 || record.Length < 1)
				{
					break;
				}
				// A nonzero first byte marks two bytes per character, and the remaining Length - 1
				// bytes hold the characters. With TextLength 5 and one Unicode record of Length
				// 11, 10 / 2 = 5 characters are counted and the loop stops at index 2.
				bool isUnicode = data[0] != 0;
				int length = record.Length - 1;
				read += isUnicode ? length / 2 : length;
				index++;
			}
			// Only records already checked in the loop above are decoded, so the direct cast in
			// ReadContinueText does not meet a non-BinaryRecord.
			return ReadContinueText(1, index);
		}
		return null;
	}

	private string ReadContinueText(int start, int end)
	{
		string text = string.Empty;
		for (int index = start; index < end; index++)
		{
			BinaryRecord record = (BinaryRecord)records[index];
			byte[] data = record.Data;
			int length = record.Length;
			bool isUnicode = data[0] != 0;
			int charCount = isUnicode ? (length - 1) / 2 : length - 1;
			text += record.ReadCharacters(0, charCount);
		}
		return text;
	}

	[SpecialName]
	public byte[] JoinData()
	{
		TextObjectRecord head = GetHead();
		byte[] result = null;
		if (head == null)
		{
			return result;
		}
		// FormatRunCount is used here as a byte count for the run data.
		int runsLength = GetHead().FormatRunCount;
		int collected = 0;
		int count = records.Count;
		int index = count - 1;
		// Index stops above 0, so the head is never counted. If the last record alone covers the
		// count, index ends at count - 2 and copying starts at the last record.
		while (collected < runsLength && index > 0)
		{
			collected += records[index].Length;
			index--;
		}
		// With zero runs the copy loop below does not run, so the null result is never
		// dereferenced.
		result = runsLength > 0 ? new byte[runsLength] : null;
		int offset = 0;
		for (int i = index + 1; i < count; i++)
		{
			BiffRecordRaw record = records[i];
			// The copy is clipped to the space left, so a record longer than needed is truncated.
			int length = Math.Min(record.Length, result.Length - offset);
			if (length <= 0)
			{
				break;
			}
			Buffer.BlockCopy(record.Data, 0, result, offset, length);
			offset += length;
		}
		return result;
	}

	[SpecialName]
	public BiffRecordRaw[] GetRecords()
	{
		if (records == null)
		{
			return null;
		}
		// Returns a new array, so changes to it do not alter the list.
		return records.ToArray();
	}

	public RecordContainer(EscherRecord parent)
		: base(parent)
	{
		records = new List<BiffRecordRaw>(3);
	}

	public RecordContainer(EscherRecord parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
		records = new List<BiffRecordRaw>(3);
	}

	public RecordContainer(EscherRecord parent, byte[] data, int offset, BiffRecordProvider provider)
		: base(parent, data, offset, provider)
	{
		records = new List<BiffRecordRaw>(3);
		BiffRecordRaw[] array = provider.Invoke();
		if (array == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 17));
		}
		records.Clear();
		records.AddRange(array);
	}

	public override void WriteContent(Stream stream, int offset, List<int> continues, List<List<BiffRecordRaw>> allRecords)
	{
		// The container contributes no bytes of its own. Its offset and records are queued only
		// when the caller passes both lists.
		m_iLength = 0;
		if (continues != null && allRecords != null)
		{
			continues.Add(m_iLength + offset);
			allRecords.Add(records);
		}
	}

	public override void WriteContent(Stream stream)
	{
	}

	protected override object CloneImpl()
	{
		RecordContainer copy = (RecordContainer)base.CloneImpl();
		// The clone gets its own record list from ArrayCloner instead of sharing this one.
		copy.records = ArrayCloner.CloneBiffRecordList(records);
		return copy;
	}

	public override void Reset()
	{
		// Rebuilds the list from the Context delegate, and a null result is rejected before the
		// current records are cleared.
		BiffRecordRaw[] array = Context.Invoke();
		if (array == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 1));
		}
		records.Clear();
		records.AddRange(array);
	}

	public void AppendRecord(BiffRecordRaw record)
	{
		records.Add(record);
	}
}
