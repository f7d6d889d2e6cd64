/*
 * Holds a version, a name, a label and three integer dimensions, and moves them to and from a
 * stream through BinaryIo. The integers default to 1 and the two strings start as null. The stream
 * constructor reads fields in the order Save writes them, after first reading a leading Int32 that
 * Save fills with the record's byte length.
 */
using System;
using System.IO;

internal class BinarySettings
{
	private string name;

	private string label;

	public int Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public int Width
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

	public int Height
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

	public int Depth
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

	private int version = 1;

	private int width = 1;

	private int height = 1;

	private int depth = 1;

	public BinarySettings()
	{
	}

	public BinarySettings(Stream stream)
	{
		if (stream == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		// One four-byte buffer is shared by every ReadInt32 call. The first read consumes the
		// length prefix written by Save, and its value is dropped.
		byte[] array = new byte[4];
		BinaryIo.ReadInt32(stream, array);
		version = BinaryIo.ReadInt32(stream, array);
		name = BinaryIo.ReadString(stream);
		label = BinaryIo.ReadString(stream);
		width = BinaryIo.ReadInt32(stream, array);
		height = BinaryIo.ReadInt32(stream, array);
		depth = BinaryIo.ReadInt32(stream, array);
	}

	public void Save(Stream stream)
	{
		if (stream == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}

		// Four bytes are reserved here and filled later, once the length is known. The stream must
		// support seeking.
		long position = stream.Position;
		stream.Position += 4L;

		BinaryIo.WriteInt32(stream, version);
		BinaryIo.WriteString(stream, name);
		BinaryIo.WriteString(stream, label);
		BinaryIo.WriteInt32(stream, width);
		BinaryIo.WriteInt32(stream, height);
		BinaryIo.WriteInt32(stream, depth);

		// The stored length runs from the reserved slot to the end of depth, including the four
		// prefix bytes. For example, starting at 10 and ending at 40 stores 30.
		long position2 = stream.Position;
		int value = (int)(position2 - position);
		stream.Position = position;
		BinaryIo.WriteInt32(stream, value);
		stream.Position = position2;

		BinaryIo.WriteString(stream, label);
		BinaryIo.WriteInt32(stream, width);
		BinaryIo.WriteInt32(stream, height);
		BinaryIo.WriteInt32(stream, depth);
	}
}
