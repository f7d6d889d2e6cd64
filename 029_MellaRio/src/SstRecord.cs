/*
 * Reads and writes a table of shared strings. ParseStructure reads a header holding a total count
 * and a unique count, then decodes each string as plain text, or as a RichTextString2 when
 * formatting runs come back. InfillInternalData encodes the Strings array back into DataStore
 * through a RecordStreamWriter, splitting text and run bytes across continuation segments and
 * noting each string's offset and segment length. GetStoreSize runs that rebuild only while
 * NeedInfill is true, then clears the flag, so NeedInfill has to be set again before later changes
 * to Strings are written.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordType(TBIFFRecord.SST)]
[CLSCompliant(false)]
internal class SstRecord : ContinuedRecordBase
{
	private uint m_totalCount;
	private uint m_uniqueCount;
	private object[] m_strings;
	private int[] m_offsets;
	private int[] m_lengths;
	private bool m_needInfill;

	public SstRecord()
	{
		m_needInfill = true;
	}

	#region Properties
	public uint TotalCount
	{
		get { return m_totalCount; }
		set { m_totalCount = value; }
	}

	public uint UniqueCount
	{
		get { return m_uniqueCount; }
	}

	public object[] Strings
	{
		get { return m_strings; }
		set
		{
			if(value == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
			}
			m_strings = value;
			// Keeps the unique count equal to the array length, which every loop below uses as its
			// bound.
			m_uniqueCount = (uint)m_strings.Length;
		}
	}

	public int[] Offsets
	{
		get { return m_offsets; }
	}

	public int[] Lengths
	{
		get { return m_lengths; }
	}

	public bool NeedInfill
	{
		get { return m_needInfill; }
		set { m_needInfill = value; }
	}

	#endregion

	#region Get
	public override void ParseStructure()
	{
		m_totalCount = DataStore.ReadUInt32(0);
		m_uniqueCount = DataStore.ReadUInt32(4);

		// Each string needs at least 3 bytes: a 2-byte character count and a flag byte. With a
		// record length of 20, at most 4 strings fit after the 8-byte header. The long cast keeps
		// the multiplication from overflowing.
		if((long)m_uniqueCount * 3 > (long)m_iLength - 8)
		{
			throw new RecordFormatException(RecordTableEnumerator.b("", 19));
		}

		m_strings = new object[m_uniqueCount];
		int iOffset = 8;
		int iCount = SegmentOffsets.Count;
		int currentContinue = 0;

		RichTextString2 template = new RichTextString2(0);
		for(int i = 0; i < m_uniqueCount; ++i)
		{
			// Applies the same 3-byte minimum before each string is read.
			if(iOffset + 3 > m_iLength)
			{
				throw new RecordFormatException(RecordTableEnumerator.b("", 19));
			}

			int iLength;
			byte[] runs;
			byte[] extData;
			string text = GetString(iOffset, SegmentOffsets, iCount, ref currentContinue,
				out iLength, out runs, out extData);

			object currentString = null;
			if(runs != null && runs.Length > 0)
			{
				// Every rich string starts as a shallow copy of one empty template, and its text
				// is set before its runs are loaded.
				RichTextString2 richString = template.ShallowCopy();
				richString.SetText(text);
				richString.LoadRuns(runs);
				currentString = richString;
			}
			else
			{
				currentString = text;
			}

			m_strings[i] = currentString;
			// iLength is the total number of bytes GetString consumed for this string, so iOffset
			// now points at the next string.
			iOffset += iLength;
		}

		// The raw bytes are dropped once every string has been decoded into m_strings.
		DataStore.Clear();
	}
	#endregion

	#region Set
	public override void InfillInternalData(ExcelVersion version)
	{
		SegmentOffsets.Clear();
		EnsureBufferCapacity();
		// Any total count read during parsing is replaced by the unique count.
		m_totalCount = m_uniqueCount;
		DataStore.WriteUInt32(0, m_totalCount);
		DataStore.WriteUInt32(4, m_uniqueCount);

		m_iLength = 8;

		m_offsets = new int[m_uniqueCount];
		m_lengths = new int[m_uniqueCount];

		byte[] arrText = null;
		byte[] arrRuns = null;

		RecordStreamWriter writer = new RecordStreamWriter(this, 4);
		for(int i = 0; i < m_uniqueCount; ++i)
		{
			object currentString = m_strings[i];
			RichTextString2 richString = currentString as RichTextString2;
			int runsSize = 0;
			RichTextString2.StringType stringType = RichTextString2.StringType.Unicode;
			Encoding encode = Encoding.Unicode;

			string value;
			if(richString != null)
			{
				value = richString.GetText();
				runsSize = richString.GetRunsDataSize();
				stringType = richString.GetFlags();
			}
			else
			{
				value = (string)currentString;
			}

			// Pure ASCII text clears the low flag bit and is written with one byte per character.
			if(RawDataRecord.IsAsciiString(value))
			{
				stringType = (RichTextString2.StringType)((byte)stringType & 0xFE);
				encode = Encoding.UTF8;
			}

			ushort cchChars = (ushort)value.Length;
			int iDataSize = encode.GetByteCount(value);
			// The scratch buffers are reused across strings and only ever grow.
			ResizeBuffer(ref arrText, iDataSize + 3);
			ResizeBuffer(ref arrRuns, runsSize);
			encode.GetBytes(value, 0, cchChars, arrText, 0);

			if(runsSize > 0)
			{
				richString.ReadString(arrRuns, 0, false);
			}

			// Records where the string starts and the length of the segment it starts in.
			m_offsets[i] = writer.Position + 4;
			m_lengths[i] = writer.RecordLength;

			// When BytesWritten drops below 20, a new segment is begun before the string header.
			if(writer.BytesWritten < 20)
			{
				writer.BeginRecord();
			}

			writer.WriteUInt16(cchChars);
			WriteStringData(writer, stringType, runsSize, iDataSize, arrText);
			WriteRunsData(writer, arrRuns, runsSize);
		}

		m_iLength = writer.Limit;
		ContinueStart = writer.LastRecordStart;
		writer.Dispose();
		writer = null;
	}

	private void WriteStringData(RecordStreamWriter writer, RichTextString2.StringType stringType, int runsSize, int dataSize, byte[] data)
	{
		int written = 0;
		do
		{
			writer.WriteByte((byte)stringType);
			// The run count is written only in the first pass. Each run takes 4 bytes, so 12 run
			// bytes give a count of 3.
			if(written == 0 && runsSize > 0)
			{
				writer.WriteUInt16((ushort)(runsSize / 4));
			}

			int chunk;
			if(((byte)stringType & 1) != 0)
			{
				// Two-byte text is cut to an even size so a character is never split across
				// segments: 7 becomes 6.
				chunk = Math.Min(writer.BytesWritten, dataSize - written) / 2 * 2;
			}
			else
			{
				chunk = Math.Min(writer.BytesWritten, dataSize - written);
			}

			writer.Write(data, written, chunk);
			written += chunk;

			if(written < dataSize)
			{
				writer.BeginRecord();
			}

			// Continuation chunks repeat only the width bit of the flag.
			if(((byte)stringType & 1) == 0)
			{
				stringType = RichTextString2.StringType.NonUnicode;
			}
			else
			{
				stringType = RichTextString2.StringType.Unicode;
			}
		}
		while(written < dataSize);
	}

	private void WriteRunsData(RecordStreamWriter writer, byte[] runs, int runsSize)
	{
		if(runsSize <= 0)
		{
			return;
		}

		int written = 0;
		do
		{
			// Run data moves in whole 4-byte runs, and each chunk ends its segment.
			int chunk = Math.Min(writer.BytesWritten, runsSize - written) / 4 * 4;
			writer.Write(runs, written, chunk);
			writer.EndRecord();
			written += chunk;

			if(written < runsSize)
			{
				writer.BeginRecord();
			}
		}
		while(written < runsSize);
	}

	private void EnsureBufferCapacity()
	{
		int size = 0;
		for(int i = 0; i < m_uniqueCount; ++i)
		{
			object currentString = m_strings[i];
			RichTextString2 richString = currentString as RichTextString2;
			string value;
			if(richString != null)
			{
				value = richString.GetText();
				int runCount = richString.GetRunCount();
				if(runCount > 0)
				{
					// The estimate allows 4 bytes per run plus 2 for the run count, and 2 bytes
					// per character plus a 3-byte header.
					size += runCount * 4 + 2;
				}
			}
			else
			{
				value = (string)currentString;
			}

			size += value.Length * 2 + 3;
		}

		// Adds 0.1% of slack, so 5000 becomes 5005, before the 8-byte header is added.
		size += size / 1000;
		DataStore.EnsureCapacity(8 + size);
	}

	public static void ResizeBuffer(ref byte[] buffer, int size)
	{
		// The buffer is replaced only when it is too small, and its old contents are not kept.
		int length = buffer == null ? 0 : buffer.Length;
		if(length < size)
		{
			buffer = new byte[size];
		}
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		if(NeedInfill)
		{
			InfillInternalData(version);
			NeedInfill = false;
		}
		return m_iLength;
	}
	#endregion
}
