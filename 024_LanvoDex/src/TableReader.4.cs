/*
 * Moves a sector-based table of 32-bit entries between the stream and the inherited entry list.
 * ReadOffsets uses settings.oye as the sector count, locates each sector through TableWriter.apnp,
 * and appends its entries. WriteTable writes the entries and marker runs, then stores the new
 * sector count back in settings.oye for later reads.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

internal class TableReader : OffsetTableBase
{
	private readonly WriteSettings settings;

	private readonly Stream stream;

	internal TableReader(Stream stream, WriteSettings settings)
	{
		this.stream = stream;
		this.settings = settings;
	}

	internal void ReadOffsets()
	{
		OffsetTableBase table = TableWriter.apnp(stream, settings.oye, settings.oyk, settings.oyc);
		// A 512-byte sector holds 128 four-byte entries, which matches the inner loop count.
		byte[] buffer = new byte[512];
		BinaryReader reader = new BinaryReader(new MemoryStream(buffer), Encoding.Unicode);
		for (uint sector = 0u; sector < settings.oye; sector++)
		{
			stream.Position = OffsetCodec.afeo(table.jwn(sector), true);
			stream.Read(buffer, 0, 512);
			// Rewinding the reader makes each sector parse from the buffer start. Without it,
			// reads would run past the 512 bytes after the first sector.
			reader.BaseStream.Position = 0L;
			for (int entry = 0; entry < 128; entry++)
			{
				jwo(reader.ReadUInt32());
			}
		}
	}

	/// <summary>
	/// Calls are dropped from builds without the DEBUG symbol.
	/// </summary>
	[Conditional("DEBUG")]
	internal void DumpTable()
	{
		using (StreamWriter writer = new StreamWriter(""))
		{
			for (uint index = 0u; index < jwp(); index++)
			{
				writer.WriteLine(string.Format("", index, jwn(index), jwn(index)));
			}
		}
	}

	internal void WriteTable()
	{
		MemoryStream data = jwq();
		BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
		// Start is taken before any bytes are written and later passed to TableWriter.apnp.
		uint start = OffsetCodec.afeo(stream.Position, true);
		int count = jwp();
		int tableSectors = StringHelper.zou(count, 128);
		// Recomputed with the table's own sector count added to the entry count.
		tableSectors = StringHelper.zou(count + tableSectors, 128);
		stream.Write(data.GetBuffer(), 0, (int)data.Length);
		for (int i = 0; i < tableSectors; i++)
		{
			writer.Write(4294967293u);
		}
		int totalSectors = StringHelper.zou(count + tableSectors, 128);
		// Past 109 sectors, an extra region is sized with a divisor of 127 and written as two
		// marker runs. The total is then recomputed to include it.
		if (totalSectors > 109)
		{
			int extraSectors = StringHelper.zou(totalSectors - 109, 127);
			for (int i = 0; i < extraSectors; i++)
			{
				writer.Write(4294967293u);
			}
			for (int i = 0; i < extraSectors; i++)
			{
				writer.Write(4294967292u);
			}
			totalSectors = StringHelper.zou(count + tableSectors + extraSectors, 128);
		}
		settings.oye = totalSectors;
		OffsetCodec.afeo(writer);
		TableWriter.apnp(stream, start, totalSectors, settings);
	}
}
