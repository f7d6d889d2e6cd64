/*
 * Turns a named storage stream into header values and 16-byte property records on an action
 * context. Load reads the block. Parse then calls the overridable ReadHeader and walks the
 * records. A header that is too short throws EndOfDataException, which Load swallows, so any
 * values set before that point stay on the context.
 */
using System;
using System.IO;

/// <summary>
/// Reads a binary block of fixed-size property records.
/// </summary>
internal class PropertySet : StreamBackedEntry
{
	#region Methods

	/// <inheritdoc />
	public override void Load(IActionContext context, DirectoryEntry2 entry, StreamStorage storage)
	{
		try
		{
			MemoryStream stream = storage.GetStream(entry.Name);
			// The size is clamped to the bytes left in the stream, so a declared size larger than
			// the stream never over-allocates. A position past the end of the stream gives a size
			// of zero.
			long size = Math.Min((long)entry.Size, stream.Length - stream.Position);
			if (size < 0L)
				size = 0L;
			byte[] data = new byte[size];
			stream.Read(data, 0, (int)size);
			Parse(context, data);
		}
		catch (EndOfDataException)
		{
		}
	}

	/// <summary>
	/// Reads the value little-endian: bytes 01 02 00 00 at the offset give 0x0201, which is 513.
	/// </summary>
	public static long ReadInt32(byte[] data, int offset)
	{
		int last = offset + 3;
		int value = data[last];
		for (int i = 1; i < 4; i++)
			value = (value << 8) + data[last - i];
		return value;
	}

	public virtual void ReadHeader(IActionContext context, byte[] data, ref int offset)
	{
		int length = data.Length;
		// Header layout: skip 8 bytes and read two Int32 ids at offsets 8 and 12, then skip to 23.
		// Skip 8 more only if bytes 23 to 30 are all zero, which leaves offset at 31 or 23.
		Advance(ref offset, 8, length);
		context.SetValue(ReadInt32(data, offset), MapiProperty.DefaultKind, ConstantHolder.NextRecipientId);
		Advance(ref offset, 4, length);
		context.SetValue(ReadInt32(data, offset), MapiProperty.DefaultKind, ConstantHolder.NextAttachmentId);
		Advance(ref offset, 11, length);

		bool zeroPadding = true;
		for (int i = 0; i < 8; i++)
		{
			if (offset + i >= length || data[offset + i] != 0)
				zeroPadding = false;
		}
		if (zeroPadding)
			Advance(ref offset, 8, length);
	}

	public virtual void Parse(IActionContext context, byte[] data)
	{
		int offset = 0;
		int length = data.Length;
		ReadHeader(context, data, ref offset);

		// Offset points at the last byte of the previous record. With offset 31, the first step
		// lands on 47 and the record spans bytes 32 to 47. The strict < in TryAdvance stops before
		// a partial trailing record.
		while (TryAdvance(ref offset, 16, length))
		{
			int start = offset - 15;
			long tag = data[start + 3];
			for (int i = 2; i >= 0; i--)
				tag = (tag << 8) + data[start + i];
			int flags = data[start + 4];

			MapiProperty property = CreateProperty(data, (long)(start + 8), 8L, (long)flags, tag);
			context.AddProperty(property, flags, tag);
		}
	}

	private static MapiProperty CreateProperty(byte[] data, long offset, long length, long flags, long tag)
	{
		byte[] value = new byte[length];
		Array.Copy(data, offset, value, 0L, length);
		return new MapiProperty(tag, flags, value);
	}

	public static void Advance(ref int offset, int count, int length)
	{
		if (offset + count < length)
		{
			offset = offset + count;
			return;
		}
		throw new EndOfDataException();
	}

	public static bool TryAdvance(ref int offset, int count, int length)
	{
		if (offset + count < length)
		{
			offset = offset + count;
			return true;
		}
		return false;
	}

	/// <inheritdoc />
	public override IPropertyValue CreateNew()
	{
		return new PropertySet();
	}

	/// <inheritdoc />
	public override string GetSetName()
	{
		return "PropertySet";
	}

	/// <inheritdoc />
	public override long GetSetIdentifier()
	{
		return 9223372036854774807L;
	}

	#endregion

	public PropertySet()
	{
	}
}
