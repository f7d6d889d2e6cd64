/*
 * Wraps another stream behind one lazily allocated byte array, which serves either as a read-ahead
 * window or as a queue of pending writes; one role is emptied before the other is used. Read and
 * ReadByte refill the array from the inner stream, Write and WriteByte collect small writes, and
 * FlushRead and FlushWrite switch between the roles. m_pos holds the inner-stream offset of the
 * array's first byte, so the logical position is m_pos plus the index in use. While read data is
 * buffered, the inner stream sits m_readLen - m_readPos bytes ahead of that position, and Seek,
 * Flush and SetLength correct for this.
 */
using System;
using System.IO;

internal class BufferedStream : Stream
{
	/// <summary>
	/// Default buffer size of 4096 bytes, used when no size is given.
	/// </summary>
	private const int c_defaultBufferSize = 0x1000;
	private Stream m_stream;
	private Byte[] m_buffer;
	/// <summary>
	/// m_readPos indexes the next unread byte and m_readLen counts the valid bytes read into
	/// m_buffer; when they are equal, nothing is left to read.
	/// </summary>
	private int m_readPos;
	private int m_readLen;
	/// <summary>
	/// Count of bytes waiting at the start of m_buffer to be written to the inner stream.
	/// </summary>
	private int m_writePos;
	private int m_bufferSize;
	private long m_pos;

	private BufferedStream()
	{
	}// Prevent default constructor use

	public BufferedStream(Stream stream) : this(stream, c_defaultBufferSize)
	{
	}// Ctor

	public BufferedStream(Stream stream, int bufferSize)
	{
		if (stream == null)
			throw new ArgumentNullException();
		if (bufferSize <= 0)
			throw new ArgumentOutOfRangeException();
		// It has to be readable or writable
		if (!stream.CanWrite && !stream.CanRead)
			throw new ArgumentException();

		// Assign
		this.m_stream = stream;
		this.m_bufferSize = bufferSize;
	}// Ctor

	public override bool CanRead
	{
		get
		{
			if (m_stream == null)
				throw new ArgumentNullException();

			return m_stream.CanRead;
		}
	}//	CanRead

	public override bool CanWrite
	{
		get
		{
			if (m_stream == null)
				throw new ArgumentNullException();

			return m_stream.CanWrite;
		}
	}//	CanWrite

	public override bool CanSeek
	{
		get
		{
			if (m_stream == null)
				throw new ArgumentNullException();

			return m_stream.CanSeek;
		}
	}// CanSeek

	public override long Length
	{
		get
		{
			if (m_stream == null)
				throw new ArgumentNullException();

			// Pending writes go out first so that the length includes them.
			if (m_writePos > 0)
				FlushWrite();

			return m_stream.Length;
		}
	}// Length

	public override long Position
	{
		get
		{
			// Buffer start plus bytes consumed plus bytes queued; for example, m_pos 1000,
			// m_readPos 10 and no queued writes give 1010.
			return m_pos + m_readPos + m_writePos;
		}

		set
		{
			if (value < 0)
				throw new ArgumentOutOfRangeException();
			if (m_stream == null)
				throw new ArgumentNullException();
			if (!m_stream.CanSeek)
				throw new ArgumentException();
			if (m_writePos > 0)
				FlushWrite();

			// A target inside the window from m_pos to m_pos + m_readLen only moves m_readPos and
			// leaves the inner stream alone; for example, m_pos 1000, m_readLen 100 and value 1050
			// set m_readPos to 50.
			if ((m_pos <= value) && (value < (m_pos + m_readLen)))
				m_readPos = (int)(value - m_pos);
			else
			{
				m_readPos = m_readLen = 0;
				m_pos = m_stream.Seek(value, SeekOrigin.Begin);
			}
		}
	}// Position

	[System.Runtime.CompilerServices.SpecialName]
	public Stream GetInnerStream()
	{
		return m_stream;
	}

	public override int Read(Byte[] array, int offset, int count)
	{
		// Bytes still unread in the buffer; zero means it must be refilled or bypassed.
		int readBytes = m_readLen - m_readPos;
		if (readBytes == 0)
		{
			if (!m_stream.CanRead)
				throw new ArgumentException();

			if (m_writePos > 0)
				FlushWrite();

			// A request at least as large as the buffer goes straight into the caller's array,
			// which skips a copy and leaves the buffer empty.
			if (count >= m_bufferSize)
			{
				readBytes = m_stream.Read(array, offset, count);
				m_pos = m_stream.Position;
				m_readPos = m_readLen = 0;
				return readBytes;
			}

			if (m_buffer == null)
				m_buffer = new Byte[m_bufferSize];

			// m_pos becomes the offset where the refill starts; at end of stream it is restored,
			// so the position does not move.
			long oldPos = m_pos;
			m_pos = m_stream.Position;
			readBytes = m_stream.Read(m_buffer, 0, m_bufferSize);
			if (readBytes == 0)
			{
				m_pos = oldPos;
				return 0;
			}
			m_readPos = 0;
			m_readLen = readBytes;
		}

		if (readBytes > count)
			readBytes = count;

		Buffer.BlockCopy(m_buffer, m_readPos, array, offset, readBytes);
		m_readPos += readBytes;
		if (readBytes >= count)
			return readBytes;

		// The buffer ran out before count was met, so the rest is read directly, the buffer is
		// dropped and m_pos is realigned to the inner stream.
		int n = m_stream.Read(array, offset + readBytes, count - readBytes);
		readBytes += n;
		m_pos = m_stream.Position;
		m_readPos = m_readLen = 0;
		return readBytes;
	}// Read

	public override int ReadByte()
	{
		if (m_stream == null)
			throw new ArgumentNullException();

		// This is checked only with an empty buffer, so bytes already buffered can still be read.
		if (m_readLen == 0 && !m_stream.CanRead)
			throw new ArgumentException();

		if (m_readPos == m_readLen)
		{
			if (m_writePos > 0)
				FlushWrite();

			if (m_buffer == null)
				m_buffer = new Byte[m_bufferSize];

			m_pos = m_stream.Position;
			m_readLen = m_stream.Read(m_buffer, 0, m_bufferSize);
			m_readPos = 0;
		}

		// A refill that returned nothing means end of stream.
		if (m_readPos == m_readLen)
			return -1;

		return m_buffer[m_readPos++];
	}// ReadByte

	public override void Write(Byte[] array, int offset, int count)
	{
		if (array == null)
			throw new ArgumentNullException();
		if (offset < 0)
			throw new ArgumentOutOfRangeException();
		if (count < 0)
			throw new ArgumentOutOfRangeException();

		if ((array.Length - offset) < count)
			throw new ArgumentException();

		if (m_stream == null)
			throw new ArgumentNullException();

		// Entering write mode drops unread bytes and steps the inner stream back, so the writes
		// land at the logical position.
		if (m_writePos == 0)
		{
			if (!m_stream.CanWrite)
				throw new ArgumentException();
			if (m_readPos < m_readLen)
				FlushRead();
		}

		// Queued data is topped up first; with size 4096, m_writePos 4000 and count 200, 96 bytes
		// fill the buffer, all 4096 are written, and the other 104 are queued at index 0.
		if (m_writePos > 0)
		{
			int free = m_bufferSize - m_writePos;
			if (free > 0)
			{
				if (free > count)
					free = count;

				Buffer.BlockCopy(array, offset, m_buffer, m_writePos, free);
				m_writePos += free;

				if (count == free)
					return;

				offset += free;
				count -= free;
			}

			// This writes without flushing the inner stream, unlike FlushWrite.
			m_stream.Write(m_buffer, 0, m_writePos);
			m_pos = m_stream.Position;
			m_writePos = 0;
		}

		// Once the buffer is empty, a write of at least the buffer size bypasses it.
		if (count >= m_bufferSize)
		{
			m_stream.Write(array, offset, count);
			m_pos = m_stream.Position;
			return;
		}

		if (count == 0)
			return;

		if (m_buffer == null)
			m_buffer = new byte[m_bufferSize];
		Buffer.BlockCopy(array, offset, m_buffer, 0, count);
		m_writePos += count;
	}// Write

	public override void WriteByte(Byte value)
	{
		if (m_stream == null)
			throw new ArgumentNullException();

		if (m_writePos == 0)
		{
			if (!m_stream.CanWrite)
				throw new ArgumentException();

			if (m_readPos < m_readLen)
				FlushRead();

			if (m_buffer == null)
				m_buffer = new Byte[m_bufferSize];
		}

		// A full buffer is written out before the byte is stored.
		if (m_writePos == m_bufferSize)
			FlushWrite();

		m_buffer[m_writePos++] = value;
	}// WriteByte

	public override long Seek(long offset, SeekOrigin origin)
	{
		if (m_stream == null)
			throw new ArgumentNullException();
		if (!m_stream.CanSeek)
			throw new ArgumentException();

		// A relative offset would be measured from the inner stream, which is ahead by the unread
		// count, so the offset is reduced by that count.
		if (m_writePos > 0)
			FlushWrite();
		else if (origin == SeekOrigin.Current)
			offset -= (m_readLen - m_readPos);

		// pos is the logical position before the seek.
		long pos = m_stream.Position + (m_readPos - m_readLen);
		long dest = m_stream.Seek(offset, origin);

		if (m_readLen > 0)
		{
			// Landing on the logical position keeps the unread bytes; they shift to index 0, and
			// the inner stream moves past them so it stays ahead by m_readLen.
			if (dest == pos)
			{
				if (m_readPos > 0)
				{
					Buffer.BlockCopy(m_buffer, m_readPos, m_buffer, 0, m_readLen - m_readPos);
					m_readLen -= m_readPos;
					m_readPos = 0;
				}
				if (m_readLen > 0)
					m_stream.Seek(m_readLen, SeekOrigin.Current);
			}
			// If destination is in buffered region
			else if (dest > (pos - m_readPos) && dest < (pos + m_readLen - m_readPos))
			{
				// n is negative when the target is behind pos; with the buffer starting at 1000,
				// m_readPos 10 and m_readLen 100, pos is 1010 and the inner stream is at 1100;
				// seeking to 1050 gives n 40, keeps the 50 bytes from index 50, and returns the
				// inner stream to 1100.
				int n = (int)(dest - pos);
				Buffer.BlockCopy(m_buffer, m_readPos + n, m_buffer, 0, m_readLen - (m_readPos + n));
				m_readLen -= (m_readPos + n);
				m_readPos = 0;
				if (m_readLen > 0)
					m_stream.Seek(m_readLen, SeekOrigin.Current);
			}
			else
			{
				// Any other target discards the buffer.
				m_readPos = m_readLen = 0;
			}
		}

		m_pos = dest;
		return dest;

	}// Seek

	public override void Close()
	{
		if (m_stream != null)
		{
			// Queued writes reach the inner stream before it closes; a second Close skips this
			// because m_stream is then null.
			this.Flush();
			m_stream.Close();
			m_stream = null;

		}
		m_buffer = null;
	}// Close

	public override void Flush()
	{
		if (m_stream == null)
			throw new ArgumentNullException();
		// With nothing queued, unread bytes are dropped and a seekable inner stream moves back to
		// the logical position.
		if (m_writePos > 0)
			FlushWrite();
		else if (m_readPos < m_readLen && m_stream.CanSeek)
			FlushRead();
	}

	private void FlushRead()
	{
		// The offset is zero or negative, so the inner stream steps back over the unread bytes
		// while m_pos advances to the logical position.
		if (m_readPos - m_readLen != 0)
			m_stream.Seek(m_readPos - m_readLen, SeekOrigin.Current);
		m_pos += m_readPos;
		m_readPos = 0;
		m_readLen = 0;
	}// FlushRead

	private void FlushWrite()
	{
		// The queued bytes are written, m_pos is realigned to the inner stream, and that stream is
		// flushed as well.
		m_stream.Write(m_buffer, 0, m_writePos);
		m_writePos = 0;
		m_pos = m_stream.Position;
		m_stream.Flush();
	}// FlushWrite

	public override void SetLength(long value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException();
		if (m_stream == null)
			throw new ArgumentNullException();
		if (!m_stream.CanSeek)
			throw new ArgumentException();
		if (!m_stream.CanWrite)
			throw new ArgumentException();
		// The buffer state is settled first, so the inner stream is at the logical position and
		// queued bytes are not written after the length changes.
		if (m_writePos > 0)
			FlushWrite();
		else if (m_readPos < m_readLen)
			FlushRead();
		m_stream.SetLength(value);
	}// SetLength
} // class
