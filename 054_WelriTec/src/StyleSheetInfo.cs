// The .doc style-sheet header ([MS-DOC] 2.9.271 Stshi: Stshif and ftcBi), written from the callers in WordBinaryDocument, TableStream and WordStyleRecord.
using System;
using System.IO;

[CLSCompliant(false)]
internal class StyleSheetInfo
{
	// Stshif (18 bytes) and ftcBi (2 bytes).
	private const int FixedSize = 20;

	private ushort cstd;

	private ushort cbSTDBaseInFile;

	private ushort flags;

	private ushort stiMaxWhenSaved;

	private ushort istdMaxFixedWhenSaved;

	private ushort nVerBuiltInNamesWhenSaved;

	private ushort[] rgftcStandardChpStsh = new ushort[3];

	private ushort ftcBi;

	// The rest of a read header (StshiLsd, StshiB), kept to be written back unchanged.
	private byte[] tail = new byte[0];

	// A new header: the size of the Stdf the style records write, the values [MS-DOC] gives for a Word 97 file.
	internal StyleSheetInfo(ushort baseSize)
	{
		this.cbSTDBaseInFile = baseSize;
		this.flags = 1;
		this.stiMaxWhenSaved = 91;
		this.istdMaxFixedWhenSaved = 15;
		this.nVerBuiltInNamesWhenSaved = 0;
	}

	// The header read from the table stream; length is cbStshi, the count the stream gives before it.
	internal StyleSheetInfo(Stream stream, int length)
	{
		byte[] data = new byte[length];
		stream.Read(data, 0, length);
		byte[] fixedPart = new byte[FixedSize];
		Array.Copy(data, fixedPart, Math.Min(length, FixedSize));
		this.cstd = BitConverter.ToUInt16(fixedPart, 0);
		this.cbSTDBaseInFile = BitConverter.ToUInt16(fixedPart, 2);
		this.flags = BitConverter.ToUInt16(fixedPart, 4);
		this.stiMaxWhenSaved = BitConverter.ToUInt16(fixedPart, 6);
		this.istdMaxFixedWhenSaved = BitConverter.ToUInt16(fixedPart, 8);
		this.nVerBuiltInNamesWhenSaved = BitConverter.ToUInt16(fixedPart, 10);
		for (int i = 0; i < 3; i++)
		{
			this.rgftcStandardChpStsh[i] = BitConverter.ToUInt16(fixedPart, 12 + i * 2);
		}
		this.ftcBi = BitConverter.ToUInt16(fixedPart, 18);
		if (length > FixedSize)
		{
			this.tail = new byte[length - FixedSize];
			Array.Copy(data, FixedSize, this.tail, 0, this.tail.Length);
		}
	}

	internal ushort StyleCount()
	{
		return this.cstd;
	}

	internal void SetStyleCount(ushort value)
	{
		this.cstd = value;
	}

	// cbSTDBaseInFile: the size of the Stdf at the start of each style record.
	internal ushort BaseSize()
	{
		return this.cbSTDBaseInFile;
	}

	internal ushort[] StandardStyleIndexes()
	{
		return this.rgftcStandardChpStsh;
	}

	internal void SetStandardStyleIndexes(ushort[] value)
	{
		this.rgftcStandardChpStsh = value;
	}

	internal ushort ListStyleIndex()
	{
		return this.ftcBi;
	}

	internal void SetListStyleIndex(ushort value)
	{
		this.ftcBi = value;
	}

	internal int ComputeSize()
	{
		return FixedSize + this.tail.Length;
	}

	internal int WriteTo(Stream stream)
	{
		Write(stream, this.cstd);
		Write(stream, this.cbSTDBaseInFile);
		Write(stream, this.flags);
		Write(stream, this.stiMaxWhenSaved);
		Write(stream, this.istdMaxFixedWhenSaved);
		Write(stream, this.nVerBuiltInNamesWhenSaved);
		for (int i = 0; i < 3; i++)
		{
			Write(stream, this.rgftcStandardChpStsh[i]);
		}
		Write(stream, this.ftcBi);
		stream.Write(this.tail, 0, this.tail.Length);
		return this.ComputeSize();
	}

	private static void Write(Stream stream, ushort value)
	{
		stream.Write(BitConverter.GetBytes(value), 0, 2);
	}

	// The names WordStyleRecord, TableStream and CompoundDocumentFile call the same members by.
	internal int sii() { return this.BaseSize(); }

	internal ushort siw() { return this.StyleCount(); }

	internal void siw(ushort value) { this.SetStyleCount(value); }

	internal void siw(ushort[] value) { this.SetStandardStyleIndexes(value); }

	internal ushort[] sjd() { return this.StandardStyleIndexes(); }

	internal ushort[] sio() { return this.StandardStyleIndexes(); }

	internal ushort siy() { return this.ListStyleIndex(); }

	internal void sjc(ushort value) { this.SetListStyleIndex(value); }

	internal int __n7902699be42c8a8e46fbbb45() { return this.ComputeSize(); }

	internal int __n4b227777d4dd1fc61c6f884f(Stream stream) { return this.WriteTo(stream); }
}
