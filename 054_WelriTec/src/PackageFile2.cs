/*
 * Reads and writes a binary property-bag layout: a header, a class id, an entry count, a table of
 * 20-byte entries pairing a GUID with an absolute offset, then the entry data. The stream
 * constructor reads the whole table first and then seeks to each offset to build a PackageEntry.
 * Save writes the same layout, buffering the entry bytes in memory so their offsets can be
 * computed before the data follows the table.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

internal class PackageFile2
{	private const int EntryHeaderSize = 20;
	private readonly ArrayList entries = new ArrayList(0);
	private System.Guid classId = System.Guid.Empty;

	public  PackageFile2()
	{	}

	public  PackageFile2(Stream stream)
	{
		stream.Position = 0;
		BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
		reader.ReadUInt16();
		ushort type = reader.ReadUInt16();
		if (type == 0)
		{
			reader.ReadUInt32();
			this.classId = new Guid(reader.ReadBytes(16));
			int count = reader.ReadInt32();
			long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
			// Each table entry needs 20 bytes, so a count above remaining/20 cannot fit; for
			// example, 100 remaining bytes allow at most 5. Bad counts are rejected before any
			// array is sized.
			if (count < 0 || count > remaining / EntryHeaderSize)
				throw new EndOfStreamException();
			// The whole table is read before any entry, because building an entry moves the stream
			// position.
			Guid[] guids = new Guid[count];
			int[] offsets = new int[count];
			for (int i = 0;i < count;i ++)
			{	
                guids[i] = new Guid(reader.ReadBytes(16));
                offsets[i] = reader.ReadInt32();
			}
			for (int j = 0;j < count;j ++)
			{	if (offsets[j] < 0 || offsets[j] > reader.BaseStream.Length)
					throw new EndOfStreamException();
				reader.BaseStream.Position = offsets[j];
				this.entries.Add(new PackageEntry(guids[j], reader));
			}
		}
		else throw new System.NotSupportedException("Javascript Property Bags not supported.");
	}

	public ArrayList Entries()
	{	return entries; }

	public void Save(Stream stream)
	{
		BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
		writer.Write((ushort)65534);
		writer.Write((ushort)0);
		writer.Write((uint)131333);
		writer.Write(this.classId.ToByteArray());
		writer.Write(this.entries.Count);
		// Data starts after the header and the table; from position 0 the header is 28 bytes, so
		// with 3 entries the first entry's data lands at 28 + 60 = 88.
		int length = (int)stream.Position + EntryHeaderSize * this.entries.Count;
		MemoryStream memoryStream = new MemoryStream();
		for (int i = 0;i < this.entries.Count;i ++)
		{	
            PackageEntry key = (PackageEntry)this.entries[i];
			writer.Write(key.GetId().ToByteArray());
			// Each offset is the data start plus the bytes of the entries already buffered.
			int length2 = length + (int)memoryStream.Length;
			writer.Write(length2);
			byte[] byteArray = key.ToBytes();
			memoryStream.Write(byteArray, 0, byteArray.Length);
		}
		// GetBuffer can be longer than what was written, so only Length bytes are copied.
		stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
	}
}
