/*
 * Keeps a table of uint sector values and moves it to and from the underlying stream. ReadEntries
 * loads it by following a sector chain described by the shared header. WriteObjects appends the
 * table at the stream's current position, records its sector count back into the header, and
 * writes the chain that locates it.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

internal class PageStreamWriter : UIntList
{
	private readonly StorageHeader header;

	private readonly Stream stream;

	internal PageStreamWriter(Stream stream, StorageHeader header)
	{
		this.stream = stream;
		this.header = header;
	}

	internal void ReadEntries()
	{
		UIntList chain = SectorChain.ReadChain(stream, header.TransactionSignature, header.DifatSectorCount, header.DifatStartSector);
		byte[] array = new byte[512];
		BinaryReader binaryReader = new BinaryReader(new MemoryStream(array), Encoding.Unicode);
		// header.TransactionSignature is the number of table sectors; each 512-byte sector yields
		// 128 uint values.
		for (uint num = 0u; num < header.TransactionSignature; num++)
		{
			stream.Position = SectorLayout.ToByteOffset(chain.iwp(num), true);
			stream.Read(array, 0, 512);
			// The reader wraps the reused buffer, so it is rewound for every sector.
			binaryReader.BaseStream.Position = 0L;
			for (int num2 = 0; num2 < 128; num2++)
			{
				Add(binaryReader.ReadUInt32());
			}
		}
	}

	/// <summary>
	/// Calls are dropped unless DEBUG is defined; each line holds an index and its value.
	/// </summary>
	[Conditional("DEBUG")]
	internal void WriteDebugDump()
	{
		using (StreamWriter streamWriter = new StreamWriter("d:\\fat.txt"))
		{
			for (uint num = 0u; num < Count(); num++)
			{
				streamWriter.WriteLine(string.Format("{0}\t{1}\t{2}", num, iwp(num), iwp(num)));
			}
		}
	}

	internal void WriteObjects()
	{
		MemoryStream memoryStream = ToStream();
		BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
		// The starting sector is captured before writing, because WriteChain needs where the table
		// begins.
		uint num = SectorLayout.ToSectorIndex(stream.Position, true);
		int num2 = Count();
		int num3 = DataUtilities.CountExactDivisions(num2, 128);
		// Recounted because the marker entries written below also occupy table slots.
		num3 = DataUtilities.CountExactDivisions(num2 + num3, 128);
		stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
		for (int num4 = 0; num4 < num3; num4++)
		{
			writer.Write(4294967293u);
		}
		int num5 = DataUtilities.CountExactDivisions(num2 + num3, 128);
		// Above 109 sectors, extra sectors are counted at 127 entries each, and the total is
		// recomputed to include them.
		if (num5 > 109)
		{
			int num6 = DataUtilities.CountExactDivisions(num5 - 109, 127);
			for (int num7 = 0; num7 < num6; num7++)
			{
				writer.Write(4294967293u);
			}
			for (int num8 = 0; num8 < num6; num8++)
			{
				writer.Write(4294967292u);
			}
			num5 = DataUtilities.CountExactDivisions(num2 + num3 + num6, 128);
		}
		// The header stores the final sector count, which ReadEntries later uses as its loop
		// bound.
		header.TransactionSignature = num5;
		SectorLayout.PadToSector(writer);
		SectorChain.WriteChain(stream, num, num5, header);
	}
}
