/*
 * One block of a chunked text queue: pending chars sit in buffer from offset for count chars,
 * writes go after them and reads come off the front.
 */
using System;
internal class TextBufferChunk
{
	private const int BlockSize = 4096;
	private char[] buffer;
	private int count;
	private TextBufferChunk next;
	private int offset;

	public TextBufferChunk(int size)
	{
		this.Allocate(size);
	}

	private void Allocate(int size)
	{
		if (size < 2048)
		{
			size = 2048;
		}
		// After a 2048 floor, doubles the request and rounds up to a multiple of 1024: size 100
		// gives 4096, size 3000 gives 6144.
		size = (size * 2 + 1023) / 1024 * 1024;
		this.buffer = new char[size];
	}

	public void Commit(int written)
	{
		this.count += written;
	}

	public bool TryGetSegment(int size, out char[] array, out int start, out int available)
	{
		if (this.count == 0)
		{
			this.offset = 0;
			if (this.buffer.Length < size)
			{
				this.Allocate(size);
			}
		}
		// Without room at the end, fewer than 64 pending chars are slid to the front if that frees
		// enough; otherwise the caller needs a new chunk. BlockCopy counts bytes, hence the factor
		// 2.
		if (this.buffer.Length - (this.offset + this.count) < size)
		{
			if (this.count >= 64 || this.buffer.Length - this.count < size)
			{
				array = null;
				start = 0;
				available = 0;
				return false;
			}
			Buffer.BlockCopy(this.buffer, this.offset * 2, this.buffer, 0, this.count * 2);
			this.offset = 0;
		}
		array = this.buffer;
		start = this.offset + this.count;
		// Reports all space to the end of buffer, which may exceed size.
		available = this.buffer.Length - start;
		return true;
	}

	public void GetSegment(out char[] array, out int start, out int length)
	{
		array = this.buffer;
		start = this.offset;
		length = this.count;
	}

	public int CopyTo(char[] destination, int destinationOffset, int length)
	{
		int num = Math.Min(length, this.count);
		Buffer.BlockCopy(this.buffer, this.offset * 2, destination, destinationOffset * 2, num * 2);
		this.count -= num;
		this.offset += num;
		return num;
	}

	public void Consume(int length)
	{
		this.offset += length;
		this.count -= length;
	}

	public void Reset()
	{
		this.count = 0;
	}

	public int Count
	{
		get
		{
			return this.count;
		}
	}

	public TextBufferChunk Next
	{
		get
		{
			return this.next;
		}
		set
		{
			this.next = value;
		}
	}
}
