/*
 * Collects entries into sectors, using a factory that fills one sector at a time. WriteEntry
 * starts a new factory whenever the current one refuses an entry. Build closes the last factory
 * and writes every sector to the stream, returning a record that maps each sector address to its
 * 512-byte block index. Build leaves activeSource null, so it must be the last call.
 */
using System;
using System.IO;

abstract class SerializerProviderBase
{
	internal SerializerFactory activeSource;
	abstract protected SerializerFactory CreateSource();

	internal System.Collections.ArrayList sectors = new System.Collections.ArrayList();

	internal SerializerProviderBase()
	{
		// CreateSource runs here before the derived constructor body, so overrides cannot rely on
		// fields that the derived constructor sets.
		activeSource = CreateSource();
	}

	internal void WriteEntry(int primaryKey, int secondaryKey, ISizedWritable item)
	{
		if (activeSource.dkk(primaryKey, secondaryKey, item))
		{
			return;
		}

		CloseActiveSource();
		activeSource = CreateSource();

		// An entry that even an empty factory refuses cannot fit anywhere, so this throws instead
		// of retrying forever.
		if (!activeSource.dkk(primaryKey, secondaryKey, item))
		{
			throw new InvalidOperationException("文本块的长度不能大于最大的文本链长度或小于1");
		}
	}

	internal RecordBase Build(Stream stream)
	{
		CloseActiveSource();

		RecordBase directoryZone = new RecordBase(0x0004);

		for (int i = 0; i < sectors.Count; i++)
		{
			Sector aBAT = sectors[i] as Sector;

			// Shifting by 9 converts the byte offset into a 512-byte block number; for example,
			// 1536 becomes block 3.
			int blockID = (int)stream.Position>>9;
			stream.Write(aBAT.Data, 0, aBAT.Data.Length);

			directoryZone.dmz(aBAT.Address.tft(), aBAT.Address.tfu(), new IntRecord(blockID));
		}

		return directoryZone;
	}

	void CloseActiveSource()
	{
		Sector aBAT = activeSource.dkk();
		sectors.Add(aBAT);
		activeSource = null;
	}
}
