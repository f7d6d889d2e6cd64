/*
 * Writes records to a stream through a single BinaryWriter and lends every record the same
 * reusable byte buffer through a ByteArrayDataProvider. Each write method passes the writer, the
 * provider, an encryptor and the current stream offset to the record's FillStream. Afterwards it
 * empties the data of records that do not need it kept. The list and collection methods track the
 * offset themselves by adding up each FillStream result. Dispose flushes the writer and, only when
 * the stream is owned, truncates and closes it.
 */
using System.Collections.Generic;
using Spire.License;
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet;


[CLSCompliant(false)]
internal class RecordWriter3 : IDisposable
{
	#region fields
	private const int DefaultStreamUndoSize = 1024 * 1024;

	private Stream m_stream;
	// indicates whether stream could be disposed
	private bool m_bDisposeStream = false;


	// is writer was disposed already
	private bool m_bDisposedStream = false;

	private BinaryWriter m_raw;
	/// <summary>
	/// Scratch buffer shared by every record written through m_provider.
	/// </summary>
	private byte[] m_arrBuffer;
	private ByteArrayDataProvider m_provider;
	#endregion

	#region Properties

	public Stream GetBaseStream()
	{
		return m_stream;
	}


	public byte[] GetBuffer()
	{
		return m_arrBuffer;
	}

	#endregion

	#region Constructors
	private RecordWriter3()
	{
		m_arrBuffer = new byte[8228];
		m_provider = new ByteArrayDataProvider(m_arrBuffer);
	}

	public RecordWriter3(Stream stream) : this(stream, false )
	{
	}

	public RecordWriter3(Stream stream, bool disposeStream)
	{
		m_arrBuffer = new byte[8228];
		m_provider = new ByteArrayDataProvider(m_arrBuffer);


		// When true, Dispose truncates and closes the stream. Otherwise the caller keeps ownership
		// and only the writer is flushed.
		m_bDisposeStream = disposeStream;

		m_stream = stream;
		m_raw = new BinaryWriter(m_stream);
	}

	#endregion

	#region Public methods
	public void Dispose()
	{
		// This guard makes flushing and closing happen at most once, however many times Dispose is
		// called.
		if (m_bDisposedStream)
			return;

		m_bDisposedStream = true;
		m_raw.Flush();

		if (m_bDisposeStream)
		{
			// SetLength cuts off any bytes past the write position, such as those left by longer
			// earlier content, before the stream is closed.
			m_stream.SetLength(m_stream.Position);
			m_stream.Dispose();
		}

		m_stream = null;
		m_provider = null;
	}
	#endregion

	#region Write methods
	public void WriteRecord(BiffRecordRaw value, IEncryptor encryptor)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		// The record gets the current stream offset as its starting position.
		value.FillStream(m_raw, m_provider, encryptor, (int)m_raw.BaseStream.Position);

		if (!value.NeedDataArray)
		{
			value.ClearData();
			value.NeedInfill = true;
		}
	}

	[CLSCompliant(false)]
	public void WriteRecordList(RecordArrayList value, IEncryptor encryptor)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		// The offset is read from the stream once and then advanced by each FillStream result,
		// instead of being read again for every record.
		int currentPos = (int)m_raw.BaseStream.Position;
		int i;
		int count;
		i = 0;
		count = value.Count;


		while (i < count)
		{
			IRecordStorage record = value[i];

			currentPos += record.FillStream(m_raw, m_provider, encryptor, currentPos);

			// Clearing applies only to BiffRecordBase3 items, because Data and NeedInfill are set
			// through that type. Other storage kinds are written and left unchanged.
			if (!record.NeedDataArray && record is BiffRecordBase3)
			{
				BiffRecordBase3 baseRecord = record as BiffRecordBase3;
				baseRecord.Data = new byte[0];
				baseRecord.NeedInfill = true;
			}

			i++;
		}
	}

	public void WriteRecordCollection(ICollection value, IEncryptor encryptor)
	{
		if (value == null)
				throw new ArgumentNullException("value");

		int currentPos = (int)m_raw.BaseStream.Position;

		// Every item is cast to BiffRecordRaw. An item of another type throws InvalidCastException
		// when it is reached, after the earlier items have already been written.
		foreach(BiffRecordRaw record in value)
		{
			currentPos += record.FillStream(m_raw, m_provider, encryptor, currentPos);

			if (!record.NeedDataArray)
			{
				// The data is replaced with an empty array rather than null, and NeedInfill is
				// set, the same as in WriteRecordList.
				record.Data = new byte[0];
				record.NeedInfill = true;
			}
		}
	}
	#endregion

}
