using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represent write-only stream used in Biff_Record serialization.
/// </summary>
[CLSCompliant(false)]
internal class RecordContinuationWriter : IDisposable
{
	/// <summary>
	/// Contains to data written with current writer instance.
	/// </summary>
	protected BiffRecordBase buffer;
	/// <summary>
	/// Contains current write position in the buffer.
	/// </summary>
	protected int position;
	/// <summary>
	/// Contains count of bytes written into the current record.
	/// </summary>
	private int recordLength;
	/// <summary>
	/// Contains start offset of the current block.
	/// </summary>
	private int blockStart;
	/// <summary>
	/// Contains maximum data size of the current record.
	/// </summary>
	protected int maxRecordSize;
	/// <summary>
	/// Contains count of started records.
	/// </summary>
	private int recordCount;
	/// <summary>
	/// Contains count of bytes reserved within a record.
	/// </summary>
	private int reservedSize;

	#region Public properties
	/// <summary>
	/// Gets number of bytes still available in the current record.
	/// </summary>
	public int RemainingSize
	{
		get { return maxRecordSize - recordLength; }
	}

	/// <summary>
	/// Gets or sets start offset of the current block.
	/// </summary>
	public int BlockStart
	{
		get { return blockStart; }
		set { blockStart = value; }
	}

	/// <summary>
	/// Gets or sets current write position in the buffer.
	/// </summary>
	public int Position
	{
		get { return position; }
		set { position = value; }
	}

	/// <summary>
	/// Gets size of data written into the current record.
	/// </summary>
	public int RecordSize
	{
		get
		{
			if (lengthPosition <= 0)
			{
				return position;
			}
			else
			{
				return position - lengthPosition - reservedSize;
			}
		}
	}

	/// <summary>
	/// Gets maximum data size of the current record.
	/// </summary>
	public int MaxRecordSize
	{
		get { return maxRecordSize; }
	}

	/// <summary>
	/// Gets type of the record being written.
	/// </summary>
	public MellaRio.Core.Parser.Biff_Records.TBIFFRecord RecordType
	{
		get { return buffer.ContinueType; }
	}

	/// <summary>
	/// Gets or sets record type used for continuation record headers.
	/// </summary>
	public MellaRio.Core.Parser.Biff_Records.TBIFFRecord CurrentRecord
	{
		get { return currentRecord; }
		set { currentRecord = value; }
	}

	/// <summary>
	/// Contains position of the current record length field.
	/// </summary>
	private int lengthPosition = -1;

	/// <summary>
	/// Gets data size available within a record.
	/// </summary>
	public virtual int MaxPayloadSize
	{
		get { return 8224 - reservedSize; }
	}

	/// <summary>
	/// Contains record type used for continuation record headers.
	/// </summary>
	private MellaRio.Core.Parser.Biff_Records.TBIFFRecord currentRecord = MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Continue;

	/// <summary>
	/// Gets position where the first record header begins.
	/// </summary>
	public int ContinuePosition
	{
		get { return continuePosition; }
	}

	/// <summary>
	/// Contains position where the first record header begins, -1 until a record is started.
	/// </summary>
	private int continuePosition = -1;

	#endregion

	#region Events implementation
	/// <summary>
	/// Occurs when a new record header is about to be written into buffer.
	/// </summary>
	public event EventHandler RecordBegun
	{
		add
		{
			EventHandler handler;
			EventHandler curHandler;

			handler = recordBegun;
			do
			{
				curHandler = handler;
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref recordBegun, (EventHandler)System.Delegate.Combine(curHandler, value), curHandler);
			}
			while (handler != curHandler);
		}
		remove
		{
			EventHandler handler;
			EventHandler curHandler;

			handler = recordBegun;
			do
			{
				curHandler = handler;
				handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref recordBegun, (EventHandler)System.Delegate.Remove(curHandler, value), curHandler);
			}
			while (handler != curHandler);
		}
	}
	private EventHandler recordBegun;

	#endregion

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the writer for the specified record.
	/// </summary>
	/// <param name="data">Record to be used as destination.</param>
	/// <param name="reservedSize">Count of bytes reserved within a record.</param>
	public RecordContinuationWriter(BiffRecordBase data, int reservedSize)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		buffer = data;
		maxRecordSize = buffer.MaximumRecordSize;
		this.reservedSize = reservedSize;

		recordLength = buffer.Length;
		position = recordLength;
		blockStart = recordLength;
	}
	#endregion

	/// <summary>
	/// Writes a byte to the current stream and advances the current position of the stream by one byte.
	/// </summary>
	/// <param name="value">The byte to write to the stream.</param>
	public void WriteByte(byte value)
	{
		if (WouldExceed(1))
		{
			FinishRecord();
			StartRecord();
		}

		buffer.RecordData.WriteByte(position, value);
		Advance(1);
	}

	/// <summary>
	/// Writes a sequence of bytes to the current stream and advances the current position of the stream by the number of bytes written.
	/// </summary>
	/// <param name="data">An array of bytes. This method copies bytes from buffer to the current stream.</param>
	/// <param name="offset">The zero-based byte offset in <paramref name="data"/> at
	/// which to begin copying bytes to the current stream.</param>
	/// <param name="count">The number of bytes to be written to the current stream.</param>
	/// <returns>Count of continuation records started.</returns>
	public virtual int Write(byte[] data, int offset, int count)
	{
		int continueCount = 0;

		if (!WouldExceed(count))
		{
			buffer.RecordData.WriteBytes(position, data, offset, count);
			Advance(count);
		}
		else
		{
			int end = offset + count;
			int current = offset;

			while (current < end)
			{
				FinishRecord();
				StartRecord();
				continueCount++;

				int chunkSize = (end - current < maxRecordSize) ? end - current : maxRecordSize;
				buffer.RecordData.WriteBytes(position, data, current, chunkSize);
				Advance(chunkSize);
				current += maxRecordSize;
			}
		}

		FinishRecord();
		return continueCount;
	}

	/// <summary>
	/// Writes a two-byte unsigned integer to the current stream and advances the stream position by two bytes.
	/// </summary>
	/// <param name="value">The value to write to the stream.</param>
	public void WriteUInt16(ushort value)
	{
		if (WouldExceed(2))
		{
			FinishRecord();
			StartRecord();
		}

		buffer.RecordData.WriteUInt16(position, value);
		Advance(2);
	}

	/// <summary>
	/// Gets value, indicating that specified number of bytes would exceed the current record.
	/// </summary>
	/// <param name="count">Count of bytes to write.</param>
	/// <returns>True, when specified number of bytes could not be written to the current record, false - otherwise.</returns>
	public bool WouldExceed(int count)
	{
		return ((recordLength + count) > maxRecordSize);
	}

	/// <summary>
	/// Writes a new record header.
	/// </summary>
	public void StartRecord()
	{
		if (recordBegun != null)
		{
			recordBegun(this, EventArgs.Empty);
		}

		if (recordCount == 0)
		{
			continuePosition = position;
		}

		recordCount++;

		MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType = (recordCount == 1) ? RecordType : CurrentRecord;

		buffer.ContinueOffsets.Add(position);
		buffer.RecordData.WriteUInt16(position, (ushort)recordType);
		position += 2;
		lengthPosition = position;

		recordLength = 0;
		buffer.RecordData.WriteUInt16(position, (ushort)recordLength);
		position += 2;
		blockStart += 4;

		maxRecordSize = MaxPayloadSize;
	}

	/// <summary>
	/// Updates last record byte count.
	/// </summary>
	public void FinishRecord()
	{
		if (lengthPosition >= 0)
		{
			buffer.RecordData.WriteUInt16(lengthPosition, (ushort)recordLength);
		}
	}

	/// <summary>
	/// Updates position in the buffer.
	/// </summary>
	/// <param name="count">Numbers of position to advance.</param>
	protected void Advance(int count)
	{
		position += count;
		blockStart += count;
		recordLength += count;
	}

	#region IDisposable Members
	/// <summary>
	/// Releases the underlying record.
	/// </summary>
	public void Dispose()
	{
		if (buffer != null)
		{
			buffer = null;
			GC.SuppressFinalize(this);
		}
	}
	#endregion
}
