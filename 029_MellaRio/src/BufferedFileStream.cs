/*
 * Defines zip format constants, a stream that forwards every call to a wrapped StorageStream, a
 * compound-file entry stream, and a sharing-violation exception. BufferedFileStream uses a base
 * stream only while the entry is small. Once that base stream is cleared, reads and writes go
 * straight to the storage at its own tracked position. It keeps that position itself so both
 * access modes agree on it.
 */
using System;
using System.IO;

#pragma warning disable 1591
[System.CLSCompliant(false)]
internal sealed class ZipConstants
{
	public const int LocalHeaderSignature = 0x04034b50;
	public const int SignatureSize = 4;
	public const int DefaultBufferSize = 4096;
	public const short VersionNeededToExtract = 20;
	public const short VersionZip64 = 45;
	public const int UInt16Size = 2;
	public const int UInt32Size = 4;
	public const int CentralHeaderSignature = 0x02014b50;
	public const int EndOfCentralDirectorySignature = 0x06054b50;
	public const uint Zip64Marker = 0xFFFFFFFFu;
	public const int EncryptionHeaderSize = 12;
	public const int CentralHeaderFixedSize = 80;

	/// <summary>
	/// The private constructor keeps the class from being created, so it serves only as a holder
	/// for constants.
	/// </summary>
	private ZipConstants()
	{
	}
}

internal class StreamProxy : StorageStream
{
	private StorageStream m_baseStream;
	public override bool CanRead { get { return m_baseStream.CanRead; } }
	public override bool CanSeek { get { return m_baseStream.CanSeek; } }
	public override bool CanWrite { get { return m_baseStream.CanWrite; } }
	public override long Length { get { return m_baseStream.Length; } }
	public override long Position { get { return m_baseStream.Position; } set { m_baseStream.Position = value; } }

	public StreamProxy(StorageStream stream) : base(stream.Name)
	{
		this.m_baseStream = stream;
	}
	public override void Flush()
	{
		m_baseStream.Flush();
	}
	public override int Read(byte[] buffer, int offset, int count)
	{
		return m_baseStream.Read(buffer, offset, count);
	}
	public override long Seek(long offset, SeekOrigin origin)
	{
		return m_baseStream.Seek(offset, origin);
	}
	public override void SetLength(long value)
	{
		m_baseStream.SetLength(value);
	}
	public override void Write(byte[] buffer, int offset, int count)
	{
		m_baseStream.Write(buffer, offset, count);
	}
	protected override void Dispose(bool disposing)
	{
		// The base stream is set to null after the first call, so later Dispose calls do nothing.
		if (m_baseStream != null)
		{
			base.Dispose(disposing);
			this.m_baseStream = null;
			GC.SuppressFinalize(this);
		}
	}
}

/// <summary>
/// Small entries are handled through an opened base stream. After the base stream is cleared, each
/// call goes to the storage using m_position.
/// </summary>
internal class BufferedFileStream : EntryStream, IPlotSource
{
	private const int SegmentSize = 32768; //分段大小
	/// <summary>
	/// This is the logical offset in both modes, so it must be updated on every read, write and
	/// seek.
	/// </summary>
	private long m_position;

	public BufferedFileStream(CompoundFile2 file, DirectoryEntry entry) : base(file, entry) { }

	public override void Open()
	{
		// Only entries under 32768 bytes open a base stream. Larger ones are read and written
		// through the storage directly.
		if (Entry.StreamSize < SegmentSize)
		{
			base.Open();
		}
		m_position = 0L;
	}
	public override long Length
	{
		get
		{
			if (GetBaseStream() != null) return GetBaseStream().Length;
			else return Entry.StreamSize;
		}
	}
	public override long Position
	{
		get { return m_position; }
		set
		{
			m_position = value;
			// The base stream's position is set as well, so it matches the position tracked here.
			if (GetBaseStream() != null) GetBaseStream().Position = value;
		}
	}
	public override void Flush()
	{
		if (GetBaseStream() != null) base.Flush();
	}
	public override int Read(byte[] buffer, int offset, int count)
	{
		int result;
		if (GetBaseStream() == null)
		{
			result = GetStorage().ReadStreamData(Entry, m_position, buffer, count);
		}
		else
		{
			result = base.Read(buffer, offset, count);
		}
		// The position advances by the bytes actually read, not by the count requested.
		m_position = m_position + result;
		return result;
	}
	public override long Seek(long offset, SeekOrigin origin)
	{
		if (GetBaseStream() != null) GetBaseStream().Seek(offset, origin);

		switch (origin)
		{
			case SeekOrigin.Begin: m_position = offset; break;
			case SeekOrigin.Current: m_position += offset; break;
			// The end is measured from the entry's recorded size. For example, with StreamSize 100
			// and offset -10, the position becomes 90.
			case SeekOrigin.End: m_position = Entry.StreamSize + offset; break;
		}
		return m_position;
	}
	public override void SetLength(long value)
	{
		if (GetBaseStream() != null) base.SetLength(value);
		// The entry's size is stored as uint, even when there is no base stream.
		Entry.StreamSize = (uint)value;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if (GetBaseStream() == null)
		{
			GetStorage().WriteStreamData(Entry, m_position, buffer, offset, count);
		}
		else
		{
			base.Write(buffer, offset, count);
			// When the base stream grows past the segment size, it is written to storage and
			// dropped. For example, writing 5000 bytes to a 30000-byte entry gives 35000, which is
			// over 32768. Later writes then go directly to storage.
			if (GetBaseStream().Length > SegmentSize)
			{
				GetStorage().WriteStream(Entry, GetBaseStream());
				SetBaseStream(null);
			}
		}
		m_position += count;
	}

}

/// <summary>
/// Exception for when a file already is being used.
/// </summary>
[Serializable]
internal class SharingViolationException : ApplicationException
{
	/// <summary>
	/// These message templates are not used by the constructor shown here.
	/// </summary>
	const string DEFAULT_MESSAGE = "Access denied because another caller has the file open and locked.";
	const string DEFAULT_MESSAGE_DETAIL = "Access denied because another caller has the file open and locked. {0}.";

	/// <summary>
	/// Creates a new instance of the SharingViolationException class.
	/// </summary>
	public SharingViolationException(string message,Exception innerException) : base(message,innerException)
	{}
}
