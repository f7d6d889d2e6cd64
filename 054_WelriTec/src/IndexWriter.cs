/// <summary>
/// Reads and writes a table of 32-bit sector numbers held in the base SectorTable, sharing the
/// stream and FileLayout counts with IndexStore. ReadIndex gets the list of table sectors from
/// IndexStore.LoadTable, then seeks to each sector, reads 512 bytes and appends its 128 values.
/// WriteIndex writes the serialized table at the current position and adds one 4294967293 entry for
/// each sector the table fills. Past 109 sectors it adds further entries, then pads to a sector
/// boundary, updates layout.TableSectorCount and saves through IndexStore.SaveTable. For 300
/// entries, CeilingDivide gives 3, then ceil(303/128) = 3 table sectors, so no extra entries are
/// added.
/// </summary>
internal class IndexWriter : SectorTable
{
	private readonly FileLayout layout;

	private readonly System.IO.Stream stream;

	internal IndexWriter(System.IO.Stream stream, FileLayout layout)
	{
		this.stream = stream;
		this.layout = layout;
	}

	internal void ReadIndex()
	{
		SectorTable table = IndexStore.LoadTable(stream, layout.TableSectorCount, layout.ExtraTableStart, layout.ExtraTableCount);
		byte[] buffer = new byte[512];
		System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(buffer), System.Text.Encoding.Unicode);
		for (uint sector = 0u; sector < layout.TableSectorCount; sector++)
		{
			stream.Position = SectorAlignment.SectorIndexToOffset(table.GetValue(sector), true);
			stream.Read(buffer, 0, 512);
			reader.BaseStream.Position = 0L;
			for (int i = 0; i < 128; i++)
			{
				Add(reader.ReadUInt32());
			}
		}
	}

	[System.Diagnostics.Conditional("DEBUG")]
	internal void DumpDebugInfo()
	{
		using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(WelriTec.BookmarkStart.b("㬂⭄", 3)))
		{
			for (uint index = 0u; index < GetCount(); index++)
			{
				streamWriter.WriteLine(string.Format(WelriTec.BookmarkStart.b("㬂⭄", 3), index, GetValue(index), GetValue(index)));
			}
		}
	}

	internal void WriteIndex()
	{
		using (System.IO.MemoryStream memoryStream = ToStream())
		{
			System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
			uint startSector = SectorAlignment.OffsetToSectorIndex(stream.Position, true);
			int count = GetCount();
			int tableSectors = Utilities2.CeilingDivide(count, 128);
			tableSectors = Utilities2.CeilingDivide(count + tableSectors, 128);
			stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
			for (int i = 0; i < tableSectors; i++)
			{
				binaryWriter.Write(4294967293u);
			}
			int totalSectors = Utilities2.CeilingDivide(count + tableSectors, 128);
			if (totalSectors > 109)
			{
				int extraSectors = Utilities2.CeilingDivide(totalSectors - 109, 127);
				for (int j = 0; j < extraSectors; j++)
				{
					binaryWriter.Write(4294967293u);
				}
				for (int k = 0; k < extraSectors; k++)
				{
					binaryWriter.Write(4294967292u);
				}
				totalSectors = Utilities2.CeilingDivide(count + tableSectors + extraSectors, 128);
			}
			layout.TableSectorCount = totalSectors;
			SectorAlignment.PadToSector(binaryWriter);
			IndexStore.SaveTable(stream, startSector, totalSectors, layout);
		}
	}
}
