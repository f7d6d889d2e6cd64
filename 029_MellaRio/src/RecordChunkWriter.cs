/*
 * Streams bytes into a RecordTable3 as a chain of records, each opened by a 2-byte type and a
 * 2-byte length. Every write first asks WouldOverflow; on overflow PatchRecordLength fixes the
 * finished record's length and CompleteRecord raises Flushed and opens a new header. Advance then
 * moves position, total size and chunk length together. The first header written uses RecordType
 * and later ones ContinueType.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal class RecordChunkWriter
{
	protected RecordTable3 Output;

	protected int WritePosition;

	/// <summary>
	/// Stays -1 until CompleteRecord writes a header, so PatchRecordLength does nothing for bytes
	/// already in the table when the writer was created.
	/// </summary>
	private int lengthPosition = -1;

	private int chunkLength;

	private int totalSize;

	protected int MaxChunkSize;

	private TBIFFRecord recordType = TBIFFRecord.Continue;

	private TBIFFRecord continueType = TBIFFRecord.Continue;

	private int chunkCount;

	public int RemainingSpace => MaxChunkSize - chunkLength;

	public int TotalSize
	{
		get
		{
			return totalSize;
		}
		set
		{
			totalSize = value;
		}
	}

	public int Position
	{
		get
		{
			return WritePosition;
		}
		set
		{
			WritePosition = value;
		}
	}

	public int ChunkSize => MaxChunkSize;

	public TBIFFRecord RecordType
	{
		get
		{
			return recordType;
		}
		set
		{
			recordType = value;
		}
	}

	public TBIFFRecord ContinueType
	{
		get
		{
			return continueType;
		}
		set
		{
			continueType = value;
		}
	}

	public virtual int MaximumRecordSize => 8224;

	public event EventHandler Flushed;

	public RecordChunkWriter(RecordTable3 table)
	{
		if (table == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("\0", 18));
		}
		Output = table;
		MaxChunkSize = Output.MaximumRecordSize;
		// Existing table content counts toward the first chunk, so the first overflow check
		// includes it.
		chunkLength = Output.Length;
		WritePosition = chunkLength;
		totalSize = chunkLength;
	}

	public void WriteByte(byte value)
	{
		if (WouldOverflow(1))
		{
			PatchRecordLength();
			CompleteRecord();
		}
		Output.WriteByte(WritePosition, value);
		Advance(1);
	}

	public virtual int Write(byte[] data, int offset, int count)
	{
		int chunks = 0;
		if (!WouldOverflow(count))
		{
			Output.WriteBytes(WritePosition, data, offset, count);
			Advance(count);
		}
		else
		{
			int end = offset + count;
			// Each pass closes the current record and puts at most MaxChunkSize bytes in a new
			// one; e.g. 20000 bytes with an 8224 limit give records of 8224, 8224 and 3552 bytes
			// and a return of 3.
			for (int current = offset; current < end; current += MaxChunkSize)
			{
				PatchRecordLength();
				CompleteRecord();
				chunks++;
				int length = (end - current < MaxChunkSize) ? (end - current) : MaxChunkSize;
				Output.WriteBytes(WritePosition, data, current, length);
				Advance(length);
			}
		}
		PatchRecordLength();
		return chunks;
	}

	public void WriteUInt16(ushort value)
	{
		if (WouldOverflow(2))
		{
			PatchRecordLength();
			CompleteRecord();
		}
		Output.WriteUInt16(WritePosition, value);
		Advance(2);
	}

	public bool WouldOverflow(int size)
	{
		return chunkLength + size > MaxChunkSize;
	}

	public void CompleteRecord()
	{
		EventHandler handler = Flushed;
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
		chunkCount++;
		Output.RecordOffsets.Add(WritePosition);
		TBIFFRecord type = (chunkCount == 1) ? RecordType : ContinueType;
		Output.WriteUInt16(WritePosition, (ushort)type);
		WritePosition += 2;
		lengthPosition = WritePosition;
		chunkLength = 0;
		// A zero placeholder; PatchRecordLength fills in the real length once the chunk is
		// finished.
		Output.WriteUInt16(WritePosition, (ushort)chunkLength);
		WritePosition += 2;
		totalSize += 4;
		MaxChunkSize = MaximumRecordSize;
	}

	public void PatchRecordLength()
	{
		if (lengthPosition >= 0)
		{
			Output.WriteUInt16(lengthPosition, (ushort)chunkLength);
		}
	}

	protected void Advance(int size)
	{
		WritePosition += size;
		totalSize += size;
		chunkLength += size;
	}
}
