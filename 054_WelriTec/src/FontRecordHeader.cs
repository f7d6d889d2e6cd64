// Written from its callers: the fixed part of a .doc font record (FFN, [MS-DOC] 2.9.88) that StringRecord keeps as its
// header, and the block read/write members OleEmbeddedObject.2 overrides and BinaryIoHelper.ComputeSize calls on a ByteBlock.
using System;

internal partial class ByteBlock
{
	/// <summary>The block's size in bytes: a raw block is its data.</summary>
	internal virtual int GetSize()
	{
		return Data == null ? 0 : Data.Length;
	}

	/// <summary>Reads the block from buffer at offset: a raw block takes as many bytes as its data holds.</summary>
	internal virtual void Parse(byte[] buffer, int offset)
	{
		if (Data != null)
		{
			Array.Copy(buffer, offset, Data, 0, Data.Length);
		}
	}

	/// <summary>Writes the block into buffer at offset and returns the offset after it.</summary>
	internal virtual int WriteTo(byte[] buffer, int offset)
	{
		if (Data != null)
		{
			Array.Copy(Data, 0, buffer, offset, Data.Length);
			offset += Data.Length;
		}
		return offset;
	}
}

/// <summary>
/// FFN before its name: cbFfnM1 (1 byte), prq/fTrueType/ff bits (1), wWeight (2), chs (1), ixchSzAlt (1), panose (10),
/// fs FONTSIGNATURE (24): 40 bytes; the zero-terminated font name (and alternate name) follows.
/// </summary>
[CLSCompliant(false)]
internal class FontRecordHeader : ByteBlock
{
	internal byte Length;

	internal byte Flags;

	internal short Identifier;

	internal byte Count;

	internal byte SeparatorIndex;

	internal byte[] Panose = new byte[10];

	internal byte[] Signature = new byte[24];

	internal int HeaderSize
	{
		get
		{
			return 40;
		}
	}

	internal override int GetSize()
	{
		return HeaderSize;
	}

	internal override void Parse(byte[] buffer, int offset)
	{
		Length = buffer[offset];
		Flags = buffer[offset + 1];
		Identifier = BitConverter.ToInt16(buffer, offset + 2);
		Count = buffer[offset + 4];
		SeparatorIndex = buffer[offset + 5];
		Array.Copy(buffer, offset + 6, Panose, 0, Panose.Length);
		Array.Copy(buffer, offset + 16, Signature, 0, Signature.Length);
	}

	internal override int WriteTo(byte[] buffer, int offset)
	{
		buffer[offset] = Length;
		buffer[offset + 1] = Flags;
		BitConverter.GetBytes(Identifier).CopyTo(buffer, offset + 2);
		buffer[offset + 4] = Count;
		buffer[offset + 5] = SeparatorIndex;
		Array.Copy(Panose, 0, buffer, offset + 6, Panose.Length);
		Array.Copy(Signature, 0, buffer, offset + 16, Signature.Length);
		return offset + HeaderSize;
	}
}
