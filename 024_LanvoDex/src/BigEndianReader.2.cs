/*
 * Wraps a BinaryReader over a caller's stream and turns each read into a fixed-width value.
 * ReadSingle and ReadUInt24 assemble their bytes most significant first themselves, while the 16-,
 * 32- and 64-bit reads pass BinaryReader's result through FlagHelper.abrm or abrn. Every read
 * advances the shared stream, so calls must follow the field order of the data.
 */
using System;
using System.IO;

internal class BigEndianReader
{
    private readonly BinaryReader reader;

	public Stream BaseStream
	{
		get
		{
            return this.reader.BaseStream;
		}
	}

    public BigEndianReader(Stream stream)
	{
        this.reader = new BinaryReader(stream);
	}

    public int ReadInt32()
	{
        return FlagHelper.abrm(this.reader.ReadInt32());
	}

    public float ReadSingle()
	{
        // C# evaluates the four ReadByte calls left to right, so the first stream byte lands in
        // bits 24 to 31; GetBytes and ToSingle then reinterpret those 32 bits as a float on the
        // same machine.
        return BitConverter.ToSingle(BitConverter.GetBytes((int)(this.reader.ReadByte() << 24 | this.reader.ReadByte() << 16 | this.reader.ReadByte() << 8 | (int)this.reader.ReadByte())), 0);
	}

    public uint ReadUInt32()
	{
        return FlagHelper.abrn(this.reader.ReadUInt32());
	}

    public short ReadInt16()
	{
        return FlagHelper.abrn(this.reader.ReadInt16());
	}

    public ushort ReadUInt16()
	{
        return FlagHelper.abrn(this.reader.ReadUInt16());
	}

    public long ReadInt64()
	{
        return FlagHelper.abrm(this.reader.ReadInt64());
	}

    public int ReadUInt24()
	{
		// Bytes 01 02 03 give 66051 (0x010203); with fewer than three bytes left, ReadBytes
		// returns a shorter array and the indexing below throws.
		byte[] array = this.reader.ReadBytes(3);
		int num = 0;
		int num2 = 1;
		for (int i = 2; i >= 0; i--)
		{
			num += array[i] * num2;
			num2 <<= 8;
		}
		return num;
	}

    public short ReadByte()
	{
        return (short)this.reader.ReadByte();
	}

    public byte[] ReadBytes(int count)
	{
        return this.reader.ReadBytes(count);
	}

    public char[] ReadChars(int count)
	{
		char[] array = new char[count];
        for (int i = 0; i < array.Length; i++)
		{
            // Each byte becomes the char with the same value, 0 to 255, with no text decoding.
            array[i] = (char)this.reader.ReadByte();
        }
        return array;
    }
    
    public void Close()
	{
        if (this.reader != null)
        {
            this.reader.Close();
        }
	}
}
