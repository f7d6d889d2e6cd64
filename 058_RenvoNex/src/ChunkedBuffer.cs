using System;
using System.Runtime.CompilerServices;
/// <summary>
/// A FIFO of byte chunks. Writes go to the tail chunk and reads come from the head chunk. Released
/// chunks are kept on a free list and reused instead of being reallocated.
/// </summary>
internal class ChunkedBuffer
{
	internal class BufferChunk
	{
		private const int DefaultSize = 4096;

		private byte[] data;

		private int length;

		private BufferChunk next;

		private int offset;

		public BufferChunk(int size)
		{
			Allocate(size);
		}

		/// <summary>
		/// The size has a floor of 2048, then it is doubled and rounded up to a multiple of 1024.
		/// For example, a request of 3000 gives 6144, and one of 100 gives 4096.
		/// </summary>
		private void Allocate(int size)
		{
			if (size < 2048)
			{
				size = 2048;
			}
			size = (size * 2 + 1023) / 1024 * 1024;
			data = new byte[size];
		}

		public void Commit(int count)
		{
			length += count;
		}

		public bool TryGetWriteBuffer(int size, out byte[] buffer, out int position)
		{
			// When the chunk is empty, it rewinds to the start and grows if the request does not
			// fit.
			if (length == 0)
			{
				offset = 0;
				if (data.Length < size)
				{
					Allocate(size);
				}
			}
			if (data.Length - (offset + length) < size)
			{
				// Unread bytes are moved to the front only when fewer than 64 of them remain and
				// the request then fits. Otherwise the caller must start a new chunk.
				if (length >= 64 || data.Length - length < size)
				{
					buffer = null;
					position = 0;
					return false;
				}
				System.Buffer.BlockCopy(data, offset, data, 0, length);
				offset = 0;
			}
			buffer = data;
			position = offset + length;
			return true;
		}

		public void GetReadBuffer(out byte[] buffer, out int position, out int count)
		{
			buffer = data;
			position = offset;
			count = length;
		}

		public int Read(byte[] buffer, int position, int count)
		{
			int num = Math.Min(count, length);
			Buffer.BlockCopy(data, offset, buffer, position, num);
			length -= num;
			offset += num;
			return num;
		}

		public void Consume(int count)
		{
			offset += count;
			length -= count;
		}

		public void Reset()
		{
			length = 0;
		}

		[SpecialName]
		public int Used()
		{
			return length;
		}

		[SpecialName]
		public BufferChunk GetNext()
		{
			return next;
		}

		[SpecialName]
		public void SetNext(BufferChunk chunk)
		{
			next = chunk;
		}
	}

	private int length;

	private BufferChunk free;

	private BufferChunk head;

	private BufferChunk tail;

	/// <summary>
	/// Chunks taken from the free list keep their old capacity, which may be smaller than size.
	/// TryGetWriteBuffer grows a chunk only when it is empty.
	/// </summary>
	private void AppendChunk(int size)
	{
		BufferChunk chunk = free;
		if (chunk == null)
		{
			chunk = new BufferChunk(size);
		}
		else
		{
			free = chunk.GetNext();
			chunk.SetNext(null);
		}
		if (tail == null)
		{
			head = chunk;
		}
		else
		{
			tail.SetNext(chunk);
		}
		tail = chunk;
	}

	private void ReleaseHead()
	{
		BufferChunk chunk = head;
		head = head.GetNext();
		if (head == null)
		{
			tail = null;
		}
		chunk.SetNext(free);
		free = chunk;
	}

	/// <summary>
	/// Call this after filling the buffer from GetWriteBuffer. It assumes a tail chunk exists.
	/// </summary>
	public void MarkWritten(int count)
	{
		tail.Commit(count);
		length += count;
	}

	public void GetWriteBuffer(int size, out byte[] buffer, out int position)
	{
		if (tail != null && tail.TryGetWriteBuffer(size, out buffer, out position))
		{
			return;
		}
		AppendChunk(size);
		// A newly appended chunk is empty, so this call grows it as needed and always succeeds.
		tail.TryGetWriteBuffer(size, out buffer, out position);
	}

	/// <summary>
	/// This needs at least one chunk, and it exposes only the head chunk's bytes, not the total
	/// Length.
	/// </summary>
	public void GetReadBuffer(out byte[] buffer, out int position, out int count)
	{
		head.GetReadBuffer(out buffer, out position, out count);
	}

	public int Read(byte[] buffer, int position, int count)
	{
		int total = 0;
		// The loop stops early when the chunks run out, so the value returned can be less than
		// count.
		while (count != 0 && head != null)
		{
			int read = head.Read(buffer, position, count);
			position += read;
			count -= read;
			total += read;
			length -= read;
			if (head.Used() == 0)
			{
				ReleaseHead();
			}
			if (count == 0 || head == null)
			{
				break;
			}
		}
		return total;
	}

	/// <summary>
	/// Discard acts only on the head chunk, so count must not exceed that chunk's Used().
	/// </summary>
	public void Discard(int count)
	{
		head.Consume(count);
		length -= count;
		if (head.Used() == 0)
		{
			ReleaseHead();
		}
	}

	public void Clear()
	{
		while (head != null)
		{
			// Each chunk is reset before it goes back to the free list, so a reused chunk starts
			// empty.
			head.Reset();
			ReleaseHead();
		}
		length = 0;
	}

	[SpecialName]
	public int Length()
	{
		return length;
	}
}
