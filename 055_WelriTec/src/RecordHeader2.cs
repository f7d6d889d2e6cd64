/*
 * Presents a six-byte record header as typed properties over one RecordHeader field: Version,
 * Count and Offset read and write its word fields, Kind its first byte, and the boolean flags bit
 * positions within its second byte. Storage hands that same field to the base class, so the base
 * class and these properties work on one shared state.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class RecordHeader2 : sprᴘ
{
	internal short Version
	{
		get
		{
			return this.header.WordValue;
		}
		set
		{
			this.header.WordValue = value;
		}
	}

	internal short Count
	{
		get
		{
			return this.header.FirstWord;
		}
		set
		{
			this.header.FirstWord = value;
		}
	}

	internal short Offset
	{
		get
		{
			return this.header.SecondWord;
		}
		set
		{
			this.header.SecondWord = value;
		}
	}

	/// <summary>
	/// Read-only, because the flags change SecondByte through their own setters; the byte is
	/// widened to ushort here.
	/// </summary>
	internal ushort Attributes
	{
		get
		{
			return this.header.SecondByte;
		}
	}

	internal byte Kind
	{
		get
		{
			return this.header.FirstByte;
		}
		set
		{
			this.header.FirstByte = value;
		}
	}

	/// <summary>
	/// Each flag getter passes Attributes and a bit index (0 to 3, as in the private constants) to
	/// the base helper. Each setter passes SecondByte, the index and the new value, then narrows
	/// the result back to a byte before storing it.
	/// </summary>
	internal bool IsSorted
	{
		get
		{
			return sprᴘ.ᜀ((int)this.Attributes, 0);
		}
		set
		{
			this.header.SecondByte = (byte)sprᴘ.ᜀ((int)this.header.SecondByte, 0, value);
		}
	}

	internal bool IsCompact
	{
		get
		{
			return sprᴘ.ᜀ((int)this.Attributes, 1);
		}
		set
		{
			this.header.SecondByte = (byte)sprᴘ.ᜀ((int)this.header.SecondByte, 1, value);
		}
	}

	internal bool IsHidden
	{
		get
		{
			return sprᴘ.ᜀ((int)this.Attributes, 2);
		}
		set
		{
			this.header.SecondByte = (byte)sprᴘ.ᜀ((int)this.header.SecondByte, 2, value);
		}
	}

	internal bool IsLocked
	{
		get
		{
			return sprᴘ.ᜀ((int)this.Attributes, 3);
		}
		set
		{
			this.header.SecondByte = (byte)sprᴘ.ᜀ((int)this.header.SecondByte, 3, value);
		}
	}

	internal bool IsAlternate
	{
		get
		{
			return sprᴘ.ᜀ((int)this.Attributes, 2);
		}
		set
		{
			this.header.SecondByte = (byte)sprᴘ.ᜀ((int)this.header.SecondByte, 2, value);
		}
	}

	protected override FlagStore Storage
	{
		get
		{
			return this.header;
		}
	}

	internal override int HeaderSize
	{
		get
		{
			return 6;
		}
	}

	/// <summary>
	/// The overloads pass raw bytes, an offset/length window or a stream position straight to the
	/// base constructors. C# runs field initializers before the base constructor, so header already
	/// exists when the base constructor runs.
	/// </summary>
	internal RecordHeader2()
	{
	}

	internal RecordHeader2(byte[] data) : base(data)
	{
	}

	internal RecordHeader2(byte[] data, int offset) : base(data, offset)
	{
	}

	internal RecordHeader2(byte[] data, int offset, int length) : base(data, offset, length)
	{
	}

	internal RecordHeader2(Stream stream, int offset) : base(stream, offset)
	{
	}

	private RecordHeader header = new RecordHeader();

	private const int SortedBit = 0;

	private const int CompactBit = 1;

	private const int HiddenBit = 2;

	private const int LockedBit = 3;

	internal const int FixedHeaderSize = 6;
}
