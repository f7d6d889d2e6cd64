/*
 * Loads and saves a compound file's sector allocation table as a flat list of 32-bit entries.
 * ReadOffsets takes the FAT sector locations from IndexWriter.Read and appends the 128 entries of
 * each 512-byte sector in order. WriteEntries writes the list back at the stream's current
 * position, adds marker entries for the sectors the table itself occupies, pads to a sector
 * boundary and hands the layout to IndexWriter.Write. Both methods share the stream and header
 * passed to the constructor.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using WelriTec;

internal class AllocationTable : UIntTable
{
	private readonly CompoundFileHeader header;

	private readonly Stream stream;

	internal AllocationTable(Stream stream, CompoundFileHeader header)
	{
		this.stream = stream;
		this.header = header;
	}

	internal void ReadOffsets()
	{
		UIntTable sectors = IndexWriter.Read(stream, header.FatStart, header.DifatStart, header.LastSectorIndex);
		byte[] buffer = new byte[512];
		BinaryReader binaryReader = new BinaryReader(new MemoryStream(buffer), Encoding.Unicode);
		// header.FatStart serves here as the number of FAT sectors, which is the value
		// WriteEntries stores in it.
		for (uint sector = 0u; sector < header.FatStart; sector++)
		{
			stream.Position = StreamAlignment.SectorToOffset(sectors.GetValue(sector), true);
			stream.Read(buffer, 0, 512);
			// The reader wraps buffer, so rewinding it lets each freshly read sector be parsed
			// from its first byte.
			binaryReader.BaseStream.Position = 0L;
			for (int i = 0; i < 128; i++)
			{
				Append(binaryReader.ReadUInt32());
			}
		}
	}

	/// <summary>
	/// Calls to this method are removed from builds that lack the DEBUG symbol.
	/// </summary>
	[Conditional("DEBUG")]
	internal void DumpEntries()
	{
		using StreamWriter streamWriter = new StreamWriter(BookmarkStart.b("\ue187\uec03\u002a\uc098\ue31f\u3c2a\u2e5d\uec86\ue3bc\uff49\u7707\uab66\u57d3\ue8a0\u683a\u8af6\ub0a1\ucf22\u428f\ucb37\u0bf7\u4252\uad3d\u5669\uc605\u06da\ue6e4\ue3c8\u89c8\uda41\ud171\uf29a\uacd6\u1ad5\uc665\u92c3\ue3ef\u640f\u7008\ub42e\ufb91\u1a49\uc944\uafc9\u5368\u4a68\udea0\uaf2b\u4b5a\ue1cb\ub05f\t\ufc17\u2e41\uc340\ub1c6\u2002\u2844\ucb0a\ue7a2\u5c40\u646d\u7911\uc038\u9cc5\uf034\uec84\ud6f8\uf389\uf7a2\uf252\u5c44\u7f14\ua591\u6fa4\u7d69\ud0a9\u5e64\ue25e\u75a4\ub9ad\u5bb9\u00bb\u1d7d\ud891\ue78e\u4f9d\uaed2\ubea6\ua0ba\uf8fd\u179a\u07dd\ue496\u4fd8\ueb34\uba3e\u2eac\u8e2b\u9b80\uafb8\u00c9\ud2a1\uac39\u3a27\ubd5e\uffc7\u7909\u673a\u4bad\uc2f4\uc89f\u2642\uce1a\ud466\u8a38\u2db3\u4041\u88bf\u200e\u4929\u8502\ud19d\u7cf5\u8f45\u33f8\ufb49\u1e3c\u4517\u50c7\u7fec\ueee0\ue6b2\udb8f\u471c\u3414\ua733\u590d\u50fd\u2bae\ua876\ubc37\u6be7\u018c\u4e5f\u7f24\ua55b\ud50e\u8c66\u2496\ubd4d\ue54d\u0d7a\u9b33\ua9a7\u15c8\u8fd4\u53c8\ue6c1\u1f5a\u411f\u0b02\u1c6a\u8e1d\u18c9\u97f9\u2476\ue988\u5408\u24a4\u15b7\ueff6\u735d\u7be5\u1c7c\u3b29\ucf29\u5211\u5120\u2e20\ubcba\u6159\u3486\u684f\uc5c7\ueac56\u2c6b\u4a6b\u1ee3\ua41b\ued14\ubfda\u5d44\u65d6\u803a", 2));
		for (uint index = 0u; index < Length(); index++)
		{
			streamWriter.WriteLine(string.Format(BookmarkStart.b("\ue182\uec1b\ufffc\uc0ad\ue309\u3c24\u2e43\uecb8\ue385\uff0c\u7746\uab71\u57b7\ue8af\u6843\u8ac0\ub0aa\ucf63\u42a5\ucb3e\u0be7", 2), index, GetValue(index), GetValue(index)));
		}
	}

	internal void WriteEntries()
	{
		MemoryStream memoryStream = ToStream();
		BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
		uint startSector = StreamAlignment.OffsetToSector(stream.Position, true);
		int count = Length();
		// The count is taken twice because the table must also hold one entry per sector it
		// occupies; the second pass adds room for those extra entries.
		int fatSectors = CommonHelper.DivideToInt(count, 128);
		fatSectors = CommonHelper.DivideToInt(count + fatSectors, 128);
		stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
		for (int i = 0; i < fatSectors; i++)
		{
			// 0xFFFFFFFD is the compound-file marker for a sector that holds FAT data.
			binaryWriter.Write(4294967293u);
		}
		int totalSectors = CommonHelper.DivideToInt(count + fatSectors, 128);
		if (totalSectors > 109)
		{
			// The header holds 109 FAT sector locations and each extra index sector holds 127; for
			// example, 236 FAT sectors leave 127 over, which needs exactly one such sector.
			int difatSectors = CommonHelper.DivideToInt(totalSectors - 109, 127);
			for (int j = 0; j < difatSectors; j++)
			{
				binaryWriter.Write(4294967293u);
			}
			for (int k = 0; k < difatSectors; k++)
			{
				// 0xFFFFFFFC marks each of those index sectors in the table.
				binaryWriter.Write(4294967292u);
			}
			totalSectors = CommonHelper.DivideToInt(count + fatSectors + difatSectors, 128);
		}
		// This is set before header is passed to IndexWriter.Write, and ReadOffsets later reads it
		// back as the sector count.
		header.FatStart = totalSectors;
		StreamAlignment.PadToSector(binaryWriter);
		IndexWriter.Write(stream, startSector, totalSectors, header);
	}
}
