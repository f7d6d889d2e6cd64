internal class EntryTable
{
	internal ushort Version;

	internal short Count;

	private int entrySize;

	internal ByteRun[] Entries;

	internal EntryTable(EndianReader reader, PackageHeader header, int length)
	{
		if (header != null)
		{
			reader.BaseStream().Position = header.Revision;
			Version = reader.ReadUShort();
			Count = reader.ReadShort();
			entrySize = reader.ReadInt();
			Entries = new ByteRun[Count];
			int num = 0;
			while (num < Count)
			{
				reader.BaseStream().Position = header.Revision + 8 + num * entrySize;
				ByteRun run = default(ByteRun);
				run.ahtk = reader.ReadByte();
				run.ahtl = reader.ReadByte();
				run.ahtm = reader.ReadBytes(length);
				Entries[num] = run;
				num++;
			}
		}
	}
}
