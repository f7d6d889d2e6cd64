/*
 * Opens a Word binary document stored in an OLE compound file, keeps readers over its table, word
 * and optional data streams, and collects rewritten content in in-memory writers. LoadFromStream
 * must run first: it parses the StatsRecord header from the table stream and records where that
 * header ends. Serialized records go to the word writer through WriteRecord, which stores each
 * record's position and length in the StatsRecord. SaveToStream then reserializes the header, puts
 * the writers' buffers back into the compound file's root storage, sets a flag bit in the word
 * stream and saves the whole file.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class WordBinaryFile
{
	private BinaryReader wordReader;

	private BinaryReader tableReader;

	private BinaryWriter wordWriter;

	private BinaryWriter tableWriter;

	/// <summary>
	/// Offset recorded by the caller; FinalizeStreams uses it as the end of the table bytes copied
	/// after the header.
	/// </summary>
	private long writePosition;

	/// <summary>
	/// Table stream offset just after the deserialized StatsRecord, set by LoadFromStream.
	/// </summary>
	private long headerEnd;

	private OleCompoundFile compoundFile;

	private BinaryReader dataReader;

	private BinaryWriter dataWriter;

	public BinaryReader GetWordReader()
	{
		return wordReader;
	}

	public void SetWordReader(BinaryReader reader)
	{
		wordReader = reader;
	}

	public BinaryReader GetTableReader()
	{
		return tableReader;
	}

	public void SetTableReader(BinaryReader reader)
	{
		tableReader = reader;
	}

	public BinaryWriter GetWordWriter()
	{
		return wordWriter;
	}

	public void SetWordWriter(BinaryWriter writer)
	{
		wordWriter = writer;
	}

	public BinaryWriter GetTableWriter()
	{
		return tableWriter;
	}

	public long GetWritePosition()
	{
		return writePosition;
	}

	public void SetWritePosition(long position)
	{
		writePosition = position;
	}

	/// <summary>
	/// Writers start as empty memory streams so records can be built before they are placed in the
	/// compound file.
	/// </summary>
	public WordBinaryFile()
	{
		wordWriter = new BinaryWriter(new MemoryStream());
		tableWriter = new BinaryWriter(new MemoryStream());
		dataWriter = new BinaryWriter(new MemoryStream());
	}

	internal StatsRecord GetFileInformation()
	{
		return fileInformation;
	}

	public BinaryReader GetDataReader()
	{
		return dataReader;
	}

	public void SetDataReader(BinaryReader reader)
	{
		dataReader = reader;
	}

	public BinaryWriter GetDataWriter()
	{
		return dataWriter;
	}

	public void LoadFile(string path)
	{
		using (FileStream stream = new FileStream(path, FileMode.Open))
		{
			LoadFromStream(stream);
		}
	}

	public void LoadFromStream(Stream stream)
	{
		// Key passed to PdfNamedAction.b to turn each stream-name argument into the name used for
		// lookup.
		int key = 14;
		compoundFile = new OleCompoundFile(stream);
		tableReader = new BinaryReader(compoundFile.RootStorage().GetRequiredStream(PdfNamedAction.b("입눶ꋨ슪ꋬ풮ﳰ", key)));
		GetTableReader().BaseStream.Position = 0L;
		fileInformation = new StatsRecord();
		fileInformation.Deserialize(GetTableReader());
		headerEnd = GetTableReader().BaseStream.Position;
		// Which word stream is opened depends on the header's IsFlagged result, so the header must
		// be read before this line.
		wordReader = new BinaryReader(compoundFile.RootStorage().GetRequiredStream(fileInformation.IsFlagged() ? PdfNamedAction.b("좫눽ꋷ슿ꋯ풱ﳳ\uf583ힵ啷穹絻먽웿缁紃", key) : PdfNamedAction.b("희눼ꋺ슸ꋾ풼ﳺﯾ", key)));
		// The data stream is optional: if GetRequiredStream throws InvalidOperationException,
		// dataReader stays null.
		try
		{
			dataReader = new BinaryReader(compoundFile.RootStorage().GetRequiredStream(PdfNamedAction.b("입눶ꋨ슪ꋬ풮ﳰﯤ캦랶뛸盺簼絾ꂀ댂", key)));
		}
		catch (InvalidOperationException)
		{
		}
	}

	public void CloseStreams()
	{
		GetWordReader().Close();
		GetTableReader().Close();
		GetWordWriter().Close();
		GetTableWriter().Close();
	}

	/// <summary>
	/// Rebuilds both output streams: the word writer gets a full copy of the original word stream,
	/// and the table writer gets the header followed by the table bytes from headerEnd up to
	/// writePosition; with writePosition 1000 and headerEnd 400, 600 bytes are copied.
	/// </summary>
	public void FinalizeStreams()
	{
		GetWordReader().BaseStream.Position = 0L;
		GetWordWriter().Write(GetWordReader().ReadBytes((int)GetWordReader().BaseStream.Length));
		int count = (int)GetWritePosition() - (int)headerEnd;
		fileInformation.Serialize(GetTableWriter());
		GetTableReader().BaseStream.Position = headerEnd;
		GetTableWriter().Write(GetTableReader().ReadBytes(count));
	}

	/// <summary>
	/// Serializes a record at the word writer's current position and stores its offset and byte
	/// length in the header by runtime type; the first matching branch wins, EntryListRecord keeps
	/// only its offset, and other types are written without being located.
	/// </summary>
	public void WriteRecord(RecordBase record)
	{
		long position = GetWordWriter().BaseStream.Position;
		record.Serialize(GetWordWriter());
		long length = GetWordWriter().BaseStream.Position - position;
		if (record is OffsetTable)
		{
			fileInformation.OffsetTablePosition = position;
			fileInformation.OffsetTableLength = length;
		}
		else if (record is OffsetOnlyRecord)
		{
			fileInformation.OffsetOnlyPosition = position;
			fileInformation.OffsetOnlyLength = length;
		}
		else if (record is EntryListRecord)
		{
			fileInformation.EntryListPosition = position;
		}
		else if (record is FontTableRecord)
		{
			fileInformation.FontTablePosition = position;
			fileInformation.FontTableLength = length;
		}
		else if (record is EntryCollection)
		{
			fileInformation.EntryCollectionPosition = position;
			fileInformation.EntryCollectionLength = length;
		}
		else if (record is NameRecord)
		{
			fileInformation.NameRecordPosition = position;
			fileInformation.NameRecordLength = length;
		}
		else if (record is ItemTable)
		{
			fileInformation.ItemTablePosition = position;
			fileInformation.ItemTableLength = length;
		}
		else if (record is ItemSearchRecord)
		{
			fileInformation.ItemSearchPosition = position;
			fileInformation.ItemSearchLength = length;
		}
		else if (record is ExtraRecord)
		{
			fileInformation.ExtraRecordPosition = position;
			fileInformation.ExtraRecordLength = length;
		}
	}

	internal void SaveFile(string path)
	{
		using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			SaveToStream(fileStream);
			fileStream.Flush();
		}
	}

	/// <summary>
	/// The header is serialized again at offset 0 so that offsets stored by WriteRecord are
	/// included before the table buffer is added to the storage.
	/// </summary>
	internal void SaveToStream(Stream stream)
	{
		int key = 3;
		GetTableWriter().BaseStream.Position = 0L;
		fileInformation.Serialize(GetTableWriter());
		compoundFile.RootStorage().Remove(PdfNamedAction.b("쏅쏇釅鿷\ue2bd\uf317", key));
		compoundFile.RootStorage().Add(PdfNamedAction.b("쏅쏇釅鿷\ue2bd\uf317", key), GetTableWriter().BaseStream);
		string text = fileInformation.IsFlagged() ? PdfNamedAction.b("檃飩鼀艚氌孒蜴", key) : PdfNamedAction.b("희눼ꋺ슸ꋾ풼ﳺﯾ", 14);
		compoundFile.RootStorage().Remove(text);
		compoundFile.RootStorage().Add(text, GetWordWriter().BaseStream);
		MarkHeaderFlag(GetWordReader().BaseStream);
		compoundFile.RootStorage().Remove(PdfNamedAction.b("쏅쏇釅鿷\ue2bd\uf317", key));
		compoundFile.RootStorage().Add(PdfNamedAction.b("쏅쏇釅鿷\ue2bd\uf317", key), GetDataWriter().BaseStream);
		compoundFile.Save(stream);
	}

	/// <summary>
	/// Sets bit 0x8000 of the 16-bit value at HeaderOffset + 6 in the machine's byte order, so
	/// 0x0012 becomes 0x8012, and then restores the stream position so later readers are
	/// unaffected.
	/// </summary>
	private void MarkHeaderFlag(Stream stream)
	{
		long position = stream.Position;
		byte[] array = new byte[2];
		int offset = (int)fileInformation.HeaderOffset + 6;
		stream.Position = offset;
		stream.Read(array, 0, 2);
		ushort flags = BitConverter.ToUInt16(array, 0);
		flags = (ushort)(flags | 0x8000u);
		byte[] bytes = BitConverter.GetBytes(flags);
		stream.Position = offset;
		stream.Write(bytes, 0, 2);
		stream.Position = position;
	}
}
