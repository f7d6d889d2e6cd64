/*
 * Queues text in a linked list of TextBufferChunk blocks: writers call GetWriteSegment, fill the
 * returned array, then Advance to commit, while readers drain the head with Read, or with
 * GetReadSegment followed by Skip. Emptied chunks go to a free list and are reused before new ones
 * are allocated, and length counts committed, unread chars.
 */
using System;
internal class ChunkedTextBuffer
{
	private int length;
	private TextBufferChunk freeChunks;
	private TextBufferChunk head;
	private TextBufferChunk tail;

	public ChunkedTextBuffer()
	{
	}

	/// <summary>
	/// A recycled chunk ignores size here; TryGetSegment grows it later if it is empty and too
	/// small.
	/// </summary>
	private void AddChunk(int size)
	{
		TextBufferChunk chunk = this.freeChunks;
		if (chunk == null)
		{
			chunk = new TextBufferChunk(size);
		}
		else
		{
			this.freeChunks = chunk.Next;
			chunk.Next = null;
		}
		if (this.tail == null)
		{
			this.head = chunk;
		}
		else
		{
			this.tail.Next = chunk;
		}
		this.tail = chunk;
	}

	/// <summary>
	/// Commits to the tail, so it must follow GetWriteSegment and not exceed the space that call
	/// returned.
	/// </summary>
	public void Advance(int count)
	{
		this.tail.Commit(count);
		this.length += count;
	}

	public void GetWriteSegment(int size, out char[] buffer, out int offset, out int count)
	{
		if (this.tail != null && this.tail.TryGetSegment(size, out buffer, out offset, out count))
		{
			return;
		}
		this.AddChunk(size);
		this.tail.TryGetSegment(size, out buffer, out offset, out count);
	}

	public void GetReadSegment(out char[] buffer, out int offset, out int count)
	{
		this.head.GetSegment(out buffer, out offset, out count);
	}

	public int Read(char[] buffer, int offset, int count)
	{
		int total = 0;
		while (count != 0 && this.head != null)
		{
			int read = this.head.CopyTo(buffer, offset, count);
			offset += read;
			count -= read;
			total += read;
			this.length -= read;
			if (this.head.Count == 0)
			{
				TextBufferChunk chunk = this.head;
				this.head = this.head.Next;
				if (this.head == null)
				{
					this.tail = null;
				}
				chunk.Next = this.freeChunks;
				this.freeChunks = chunk;
			}
			if (this.head == null)
			{
				break;
			}
		}
		return total;
	}

	/// <summary>
	/// Consumes from the head chunk only, so count must not exceed what GetReadSegment returned.
	/// </summary>
	public void Skip(int count)
	{
		this.head.Consume(count);
		this.length -= count;
		if (this.head.Count != 0)
		{
			return;
		}
		TextBufferChunk chunk = this.head;
		this.head = this.head.Next;
		if (this.head == null)
		{
			this.tail = null;
		}
		chunk.Next = this.freeChunks;
		this.freeChunks = chunk;
	}

	public void Clear()
	{
		while (this.head != null)
		{
			this.head.Reset();
			TextBufferChunk chunk = this.head;
			this.head = this.head.Next;
			if (this.head == null)
			{
				this.tail = null;
			}
			chunk.Next = this.freeChunks;
			this.freeChunks = chunk;
		}
		this.length = 0;
	}

	public int Length
	{
		get
		{
			return this.length;
		}
	}
}
