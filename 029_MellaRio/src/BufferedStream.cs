/*
 * Wraps another stream and puts one byte array in front of it, used either as a read-ahead buffer
 * or as a write-behind buffer. Reads fill buf from the wrapped stream and hand out bytes from
 * readPos up to readLen. Writes collect bytes at writePos until the buffer fills or another call
 * empties it. Switching direction needs cleanup first: FlushWrite pushes pending bytes out before
 * reading, seeking or sizing, and FlushRead moves the wrapped stream back over unread bytes before
 * writing. streamPos marks where the buffered window starts in the wrapped stream, and Position
 * adds the offset within the buffer to it.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class BufferedStream : Stream
{
	private const int DefaultBufferSize = 4096;

	private Stream baseStream;

	/// <summary>
	/// Allocated lazily with bufferSize bytes on the first buffered read or write, then shared by
	/// both modes.
	/// </summary>
	private byte[] buf;

	/// <summary>
	/// Index in buf of the next unread byte; readLen - readPos is the number of bytes still unread.
	/// </summary>
	private int readPos;

	private int readLen;

	/// <summary>
	/// Count of bytes waiting in buf to be written to the wrapped stream.
	/// </summary>
	private int writePos;

	private int bufferSize;

	/// <summary>
	/// Position in the wrapped stream where the current buffer contents begin.
	/// </summary>
	private long streamPos;

	public override bool CanRead
	{
		get
		{
			if (this.baseStream == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
			}
			return this.baseStream.CanRead;
		}
	}

	public override bool CanWrite
	{
		get
		{
			if (this.baseStream == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
			}
			return this.baseStream.CanWrite;
		}
	}

	public override bool CanSeek
	{
		get
		{
			if (this.baseStream == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
			}
			return this.baseStream.CanSeek;
		}
	}

	public override long Length
	{
		get
		{
			if (this.baseStream == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
			}
			// Pending writes are pushed out first so the reported length includes them.
			if (this.writePos > 0)
			{
				this.FlushWrite();
			}
			return this.baseStream.Length;
		}
	}

	public override long Position
	{
		get
		{
			return this.streamPos + (long)this.readPos + (long)this.writePos;
		}
		set
		{
			if (value < 0L)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
			}
			if (this.baseStream == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
			}
			if (!this.baseStream.CanSeek)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
			if (this.writePos > 0)
			{
				this.FlushWrite();
			}
			// A target inside the filled read window only moves readPos: with streamPos 100,
			// readLen 50 and value 120, readPos becomes 20 and the wrapped stream is not touched.
			if (this.streamPos + this.readLen > value && value >= this.streamPos)
			{
				this.readPos = (int)(value - this.streamPos);
				return;
			}
			this.readPos = 0;
			this.readLen = 0;
			this.streamPos = this.baseStream.Seek(value, SeekOrigin.Begin);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Stream BaseStream()
	{
		return this.baseStream;
	}

	private BufferedStream()
	{
	}

	public BufferedStream(Stream stream) : this(stream, DefaultBufferSize)
	{
	}

	public BufferedStream(Stream stream, int bufferSize)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (bufferSize <= 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
		}
		this.baseStream = stream;
		this.bufferSize = bufferSize;
		// The wrapped stream must support at least one of reading and writing.
		if (!this.baseStream.CanRead && !this.baseStream.CanWrite)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		int available = this.readLen - this.readPos;
		if (available == 0)
		{
			if (!this.baseStream.CanRead)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 19));
			}
			if (this.writePos > 0)
			{
				this.FlushWrite();
			}
			// Requests at least one buffer long skip buf and read straight into the caller's
			// array, dropping any read window.
			if (count >= this.bufferSize)
			{
				available = this.baseStream.Read(buffer, offset, count);
				this.streamPos = this.baseStream.Position;
				this.readPos = 0;
				this.readLen = 0;
				return available;
			}
			if (this.buf == null)
			{
				this.buf = new byte[this.bufferSize];
			}
			// At end of stream streamPos is put back, so Position does not move past the end.
			long previousPos = this.streamPos;
			this.streamPos = this.baseStream.Position;
			available = this.baseStream.Read(this.buf, 0, this.bufferSize);
			if (available == 0)
			{
				this.streamPos = previousPos;
				return 0;
			}
			this.readPos = 0;
			this.readLen = available;
		}
		if (available > count)
		{
			available = count;
		}
		Buffer.BlockCopy(this.buf, this.readPos, buffer, offset, available);
		this.readPos += available;
		// If the buffer held fewer bytes than asked for, the rest is read directly from the
		// wrapped stream and the read window is discarded.
		if (available < count)
		{
			int read = this.baseStream.Read(buffer, offset + available, count - available);
			available += read;
			this.streamPos = this.baseStream.Position;
			this.readPos = 0;
			this.readLen = 0;
		}
		return available;
	}

	public override int ReadByte()
	{
		if (this.baseStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (this.readLen == 0 && !this.baseStream.CanRead)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 4));
		}
		// Refills when the buffer is used up; at end of stream readLen becomes 0, so the next
		// check returns -1.
		if (this.readPos == this.readLen)
		{
			if (this.writePos > 0)
			{
				this.FlushWrite();
			}
			if (this.buf == null)
			{
				this.buf = new byte[this.bufferSize];
			}
			this.streamPos = this.baseStream.Position;
			this.readLen = this.baseStream.Read(this.buf, 0, this.bufferSize);
			this.readPos = 0;
		}
		if (this.readPos == this.readLen)
		{
			return -1;
		}
		return this.buf[this.readPos++];
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
		}
		if (buffer.Length - offset < count)
		{
			throw new ArgumentException();
		}
		if (this.baseStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (this.writePos == 0)
		{
			if (!this.baseStream.CanWrite)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 5));
			}
			// Unread bytes mean the wrapped stream is ahead of the logical position, so FlushRead
			// seeks it back before writing.
			if (this.readPos < this.readLen)
			{
				this.FlushRead();
			}
		}
		// Tops up a partly filled buffer first. With bufferSize 4096, writePos 4000 and count 200,
		// 96 bytes fill buf, the full buffer is written out, and the other 104 bytes are buffered
		// below.
		if (this.writePos > 0)
		{
			int space = this.bufferSize - this.writePos;
			if (space > 0)
			{
				if (space > count)
				{
					space = count;
				}
				Buffer.BlockCopy(buffer, offset, this.buf, this.writePos, space);
				this.writePos += space;
				if (count == space)
				{
					return;
				}
				offset += space;
				count -= space;
			}
			this.baseStream.Write(this.buf, 0, this.writePos);
			this.streamPos = this.baseStream.Position;
			this.writePos = 0;
		}
		// Remaining data at least one buffer long is written through directly.
		if (count >= this.bufferSize)
		{
			this.baseStream.Write(buffer, offset, count);
			this.streamPos = this.baseStream.Position;
			return;
		}
		if (count == 0)
		{
			return;
		}
		if (this.buf == null)
		{
			this.buf = new byte[this.bufferSize];
		}
		// writePos is 0 at this point, because a partly filled buffer has either taken everything
		// and returned or been written out above.
		Buffer.BlockCopy(buffer, offset, this.buf, 0, count);
		this.writePos += count;
	}

	public override void WriteByte(byte value)
	{
		if (this.baseStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (this.writePos == 0)
		{
			if (!this.baseStream.CanWrite)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 14));
			}
			if (this.readPos < this.readLen)
			{
				this.FlushRead();
			}
			if (this.buf == null)
			{
				this.buf = new byte[this.bufferSize];
			}
		}
		// A full buffer is written out, and the wrapped stream flushed, before the byte is stored.
		if (this.writePos == this.bufferSize)
		{
			this.FlushWrite();
		}
		this.buf[this.writePos++] = value;
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		if (this.baseStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (!this.baseStream.CanSeek)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 4));
		}
		if (this.writePos > 0)
		{
			this.FlushWrite();
		}
		else if (origin == SeekOrigin.Current)
		{
			// The wrapped stream sits readLen - readPos bytes past the logical position, so a
			// relative offset is reduced by that much: readLen 4096, readPos 100 and offset 10
			// give -3986.
			offset -= (this.readLen - this.readPos);
		}
		// Logical position before the seek.
		long oldPos = this.baseStream.Position + (this.readPos - this.readLen);
		long newPos = this.baseStream.Seek(offset, origin);
		if (this.readLen > 0)
		{
			// Landing on the same logical position keeps the unread bytes: they move to the front
			// of buf and the wrapped stream skips past them again.
			if (oldPos == newPos)
			{
				if (this.readPos > 0)
				{
					Buffer.BlockCopy(this.buf, this.readPos, this.buf, 0, this.readLen - this.readPos);
					this.readLen -= this.readPos;
					this.readPos = 0;
				}
				if (this.readLen > 0)
				{
					this.baseStream.Seek(this.readLen, SeekOrigin.Current);
				}
			}
			else if (oldPos - (long)this.readPos < newPos && newPos < oldPos + (long)this.readLen - (long)this.readPos)
			{
				int shift = (int)(newPos - oldPos);
				Buffer.BlockCopy(this.buf, this.readPos + shift, this.buf, 0, this.readLen - (this.readPos + shift));
				this.readLen -= this.readPos + shift;
				this.readPos = 0;
				if (this.readLen > 0)
				{
					this.baseStream.Seek(this.readLen, SeekOrigin.Current);
				}
			}
			else
			{
				this.readPos = 0;
				this.readLen = 0;
			}
		}
		this.streamPos = newPos;
		return newPos;
	}

	public override void Close()
	{
		if (this.baseStream != null)
		{
			this.Flush();
			this.baseStream.Close();
		}
		// After closing, calls that check baseStream for null throw ArgumentNullException.
		this.baseStream = null;
		this.buf = null;
	}

	public override void Flush()
	{
		if (this.baseStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		// Only one mode holds data at a time, so once pending writes are out there is nothing to
		// read back.
		if (this.writePos > 0)
		{
			this.FlushWrite();
			return;
		}
		if (this.readPos < this.readLen && this.baseStream.CanSeek)
		{
			this.FlushRead();
		}
	}

	private void FlushRead()
	{
		// readPos - readLen is zero or negative: readPos 10 and readLen 50 seek the wrapped stream
		// back 40 bytes.
		if (this.readPos - this.readLen != 0)
		{
			this.baseStream.Seek((this.readPos - this.readLen), SeekOrigin.Current);
		}
		this.readPos = 0;
		this.readLen = 0;
	}

	private void FlushWrite()
	{
		// Also refreshes streamPos and flushes the wrapped stream, so buffered bytes reach it in
		// full.
		this.baseStream.Write(this.buf, 0, this.writePos);
		this.writePos = 0;
		this.streamPos = this.baseStream.Position;
		this.baseStream.Flush();
	}

	public override void SetLength(long value)
	{
		if (value < 0L)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 16));
		}
		if (this.baseStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (!this.baseStream.CanSeek)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 16));
		}
		if (!this.baseStream.CanWrite)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 16));
		}
		// Pending writes or unread bytes are settled first, so the wrapped stream's position
		// matches the logical one before its length changes.
		if (this.writePos > 0)
		{
			this.FlushWrite();
		}
		else if (this.readPos < this.readLen)
		{
			this.FlushRead();
		}
		this.baseStream.SetLength(value);
	}
}
