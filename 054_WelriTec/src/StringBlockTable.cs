/*
 * Keeps an ordered list of byte blocks, usually strings as UTF-16LE bytes, and moves them to and
 * from a binary stream. WriteBlocks emits a six-byte header followed by length-prefixed records,
 * and ReadBlocks parses the same layout.
 */
using System.Collections;
using System.IO;

internal class StringBlockTable
{
	private const int CharSize = 2;

	private readonly ArrayList blocks = new ArrayList();

	[System.Runtime.CompilerServices.SpecialName]
	internal int Count()
	{
		return blocks.Count;
	}

	internal byte[] GetBlock(int index)
	{
		return (byte[])blocks[index];
	}

	internal string GetString(int index)
	{
		return System.Text.Encoding.Unicode.GetString(GetBlock(index));
	}

	internal void AddString(string value)
	{
		AddBlock(System.Text.Encoding.Unicode.GetBytes(value));
	}

	internal void AddBlock(byte[] block)
	{
		blocks.Add(block);
	}

	/// <summary>
	/// A mode of 0 reads nothing. Blocks that are read are appended after any already held.
	/// </summary>
	internal void ReadBlocks(BinaryReader reader, int offset, int mode)
	{
		int count;
		int index;
		if (mode != 0)
		{
			reader.BaseStream.Position = offset;
			reader.ReadUInt16();
			count = reader.ReadInt16();
			reader.ReadUInt16();
			for (index = 0; index < count; index++)
			{
				int length = reader.ReadInt16();
				// The length counts two-byte characters, so a length of 5 reads 10 bytes.
				byte[] block = reader.ReadBytes(length * CharSize);
				reader.ReadUInt16();
				blocks.Add(block);
			}
		}
	}

	/// <summary>
	/// Returns the number of bytes written. For one 3-character block that is a 6-byte header plus
	/// 2 + 6 + 2 bytes, giving 16. An empty table writes nothing and returns 0.
	/// </summary>
	internal int WriteBlocks(BinaryWriter writer)
	{
		int count = blocks.Count;
		if (count == 0)
		{
			return 0;
		}
		long position = writer.BaseStream.Position;
		writer.Write(ushort.MaxValue);
		writer.Write((short)count);
		writer.Write((short)CharSize);
		for (int i = 0; i < count; i++)
		{
			byte[] block = (byte[])blocks[i];
			int length = block.Length / CharSize;
			writer.Write((short)length);
			writer.Write(block);
			writer.Write((short)1);
		}
		return (int)(writer.BaseStream.Position - position);
	}
}
