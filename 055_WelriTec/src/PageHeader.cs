/*
 * Holds a page's flag bits, size, depth, bounds and title, and reads or writes them as one
 * length-prefixed record through BinaryCodec. Load reads a length, eight Int32 fields and the
 * title, then seeks past the whole record. Save reserves the length slot, writes the fields, then
 * goes back to fill in the length. Both set Position, so the stream must be seekable.
 */
using System;
using System.IO;

/// <exclude/>
[System.CLSCompliant(false)]
internal class PageHeader
{
	private int flags;

	private int width;

	private int height;

	private int depth;

	private int left;

	private int top;

	private int right;

	private int bottom;

	private string title;

	private BinaryCodec codec = new BinaryCodec();

	internal int Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	internal bool IsCompressed
	{
		get
		{
			// Bits 2 to 5 give compressed, hidden, locked and read-only; for example, Flags 0x14
			// sets bits 2 and 4, so the page is compressed and locked.
			return (Flags >> 2 & 1) == 1;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return (Flags >> 3 & 1) == 1;
		}
	}

	internal bool IsLocked
	{
		get
		{
			return (Flags >> 4 & 1) == 1;
		}
	}

	internal bool IsReadOnly
	{
		get
		{
			return (Flags >> 5 & 1) == 1;
		}
	}

	internal int Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	internal int Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	internal int Depth
	{
		get
		{
			return depth;
		}
		set
		{
			depth = value;
		}
	}

	internal int Left
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
	}

	internal int Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
		}
	}

	internal int Right
	{
		get
		{
			return right;
		}
		set
		{
			right = value;
		}
	}

	internal int Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			bottom = value;
		}
	}

	internal string Title
	{
		get
		{
			return title;
		}
		set
		{
			// Load assigns the field directly, so this check does not apply to titles read from a
			// stream.
			if (value == null || value.Length == 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			title = value;
		}
	}

	internal PageHeader()
	{
	}

	internal PageHeader(Stream stream)
	{
		Load(stream);
	}

	internal void Load(Stream stream)
	{
		// One 4-byte scratch buffer is reused for every Int32 read.
		byte[] array = new byte[4];
		long position = stream.Position;
		int count = codec.ReadInt32(stream, array);
		flags = codec.ReadInt32(stream, array);
		width = codec.ReadInt32(stream, array);
		height = codec.ReadInt32(stream, array);
		depth = codec.ReadInt32(stream, array);
		left = codec.ReadInt32(stream, array);
		top = codec.ReadInt32(stream, array);
		right = codec.ReadInt32(stream, array);
		bottom = codec.ReadInt32(stream, array);
		title = codec.ReadString(stream);
		// The stored length decides the end; a count of 40 read at position 100 ends at 144,
		// skipping any unread bytes.
		stream.Position = position + count + 4;
	}

	internal void Save(Stream stream)
	{
		long position = stream.Position;
		stream.Position += 4L;
		codec.WriteInt32(stream, flags);
		codec.WriteInt32(stream, width);
		codec.WriteInt32(stream, height);
		codec.WriteInt32(stream, depth);
		codec.WriteInt32(stream, left);
		codec.WriteInt32(stream, top);
		codec.WriteInt32(stream, right);
		codec.WriteInt32(stream, bottom);
		codec.WriteString(stream, title);
		long position2 = stream.Position;
		// The length leaves out its own 4-byte prefix, matching the +4 in Load.
		int val = (int)(position2 - position) - 4;
		stream.Position = position;
		codec.WriteInt32(stream, val);
		stream.Position = position2;
	}
}
