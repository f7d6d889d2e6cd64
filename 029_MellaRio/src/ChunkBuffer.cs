/*
 * Holds a record kind, an optional list of byte-array chunks and several state flags for one
 * buffer. A new buffer starts enabled and dirty. CopyFrom takes the flags and a deep copy of the
 * chunks from another buffer, but leaves format, Payload and pending untouched.
 */
using System;
using System.Collections;

internal class ChunkBuffer
{
	internal ArrayList Chunks;

	private RecordKind format;

	private bool enabled;

	internal byte[] Payload;

	private bool dirty;

	private bool pending;

	private bool writable = true;

	private bool isSealed = true;

	internal ChunkBuffer(RecordKind format)
	{
		this.format = format;
		enabled = true;
		dirty = true;
	}

	internal void CopyFrom(ChunkBuffer source)
	{
		enabled = source.enabled;
		dirty = source.dirty;
		writable = source.writable;
		isSealed = source.isSealed;
		// When the source has no chunk list, this buffer keeps its own Chunks rather than clearing
		// them.
		if (source.Chunks == null)
		{
			return;
		}
		// Each chunk is cloned, so later byte edits in either buffer don't reach the other.
		Chunks = new ArrayList();
		foreach (byte[] chunk in source.Chunks)
		{
			byte[] copy = new byte[chunk.Length];
			Array.Copy(chunk, 0, copy, 0, chunk.Length);
			Chunks.Add(copy);
		}
	}

	internal bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	internal bool Dirty
	{
		get
		{
			return dirty;
		}
		set
		{
			dirty = value;
		}
	}

	internal bool Writable
	{
		get
		{
			return writable;
		}
		set
		{
			writable = value;
		}
	}

	internal bool Sealed2
	{
		get
		{
			return isSealed;
		}
		set
		{
			isSealed = value;
		}
	}

	internal bool Pending
	{
		get
		{
			return pending;
		}
		set
		{
			pending = value;
		}
	}

	internal RecordKind Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}
}
