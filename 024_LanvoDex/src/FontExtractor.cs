internal class FontExtractor
{
	internal static byte[] ExtractFont(System.IO.Stream A_0)
	{
		byte[] result = null;
		uint headerSize = 44u;
		uint entrySize = 20u;
		uint sourceHeaderSize = 12u;
		uint sourceEntrySize = 16u;
		FontDirectory directory = new FontDirectory();
		directory.qow();
		ByteReader2 reader = new ByteReader2(A_0);
		reader.aazu().Seek(4L, System.IO.SeekOrigin.Begin);
		directory.qom = reader.aazz();
		reader.aazu().Seek(6L, System.IO.SeekOrigin.Current);
		long streamLength = reader.aazu().Length;
		if ((long)directory.qom * (long)sourceEntrySize > streamLength - reader.aazu().Position)
		{
			throw new System.IO.EndOfStreamException();
		}
		RecordHeader3[] tables = new RecordHeader3[(int)directory.qom];
		for (int i = 0; i < tables.Length; i++)
		{
			RecordHeader3 table = new RecordHeader3();
			table.Identifier = reader.aazx();
			table.Checksum = reader.aazx();
			table.Reserved = reader.aazx();
			table.Offset = reader.aazx();
			tables[i] = table;
		}
		System.Array.Sort(tables, new FontTableComparer());
		uint offset = headerSize + directory.qom * entrySize;
		uint sourceSize = sourceHeaderSize + directory.qom * sourceEntrySize;
		for (int i = 0; i < tables.Length; i++)
		{
			RecordHeader3 table = tables[i];
			table.Version = offset;
			if ((long)table.Offset > int.MaxValue || (long)table.Reserved + (long)table.Offset > streamLength)
			{
				throw new System.IO.EndOfStreamException();
			}
			reader.aazu().Position = (long)table.Reserved;
			byte[] data = reader.abaa((int)table.Offset);
			byte[] converted = FontDeobfuscator.__n4fc82b26aecb47d2868c4efb(data);
			byte[] chosen = converted.Length >= data.Length ? data : converted;
			byte[] padded = new byte[(chosen.Length + 3) & ~3];
			System.Array.Copy(chosen, 0, padded, 0, chosen.Length);
			table.Payload = padded;
			table.Length = (uint)chosen.Length;
			offset += (table.Length + 3u) & ~3u;
			sourceSize += (table.Offset + 3u) & ~3u;
		}
		directory.qoo = sourceSize;
		directory.qol = offset;
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			OutputWriter writer = new OutputWriter(memoryStream);
			writer.aazq(directory.qoj);
			writer.aazq(directory.qok);
			writer.aazq(directory.qol);
			writer.aazs((int)directory.qom);
			writer.aazs((int)directory.qon);
			writer.aazq(directory.qoo);
			writer.aazs((int)directory.qop);
			writer.aazs((int)directory.qoq);
			writer.aazq(directory.qor);
			writer.aazq(directory.qos);
			writer.aazq(directory.qot);
			writer.aazq(directory.qou);
			writer.aazq(directory.qov);
			for (int i = 0; i < tables.Length; i++)
			{
				RecordHeader3 table = tables[i];
				writer.aazq(table.Identifier);
				writer.aazq(table.Version);
				writer.aazq(table.Length);
				writer.aazq(table.Offset);
				writer.aazq(table.Checksum);
				long position = writer.aazp().Position;
				writer.aazp().Seek(table.Version, System.IO.SeekOrigin.Begin);
				writer.aazq(table.Payload);
				writer.aazp().Seek(position, System.IO.SeekOrigin.Begin);
			}
			result = memoryStream.ToArray();
		}
		reader.abad();
		return result;
	}
}
