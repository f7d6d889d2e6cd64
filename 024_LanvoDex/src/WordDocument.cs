/*
 * Keeps the streams of a document loaded through StreamStorage: a secondary stream whose leading
 * bytes deserialize into clipData, a main stream, and an optional extra stream. Each is read
 * through a BinaryReader, while replacement contents are built in in-memory BinaryWriters.
 * WriteStructure appends records to the main writer and records where they landed in clipData.
 * CommitChanges copies existing content into the writers, and SaveToStream reserializes clipData,
 * puts the writers' streams into the storage and saves it. LoadFromStream must run first, since it
 * creates storage, clipData and the readers.
 */
using System;
using System.IO;

internal partial class WordDocument
{
	private BinaryReader mainReader;

	private BinaryReader secondaryReader;

	private BinaryWriter mainWriter;

	private BinaryWriter secondaryWriter;

	/// <summary>
	/// Marks the end of the secondary stream's content that CommitChanges copies; its difference
	/// from headerLength gives the byte count.
	/// </summary>
	private long streamOffset;

	/// <summary>
	/// Number of bytes consumed by deserializing clipData, i.e. where the data after the header
	/// starts in the secondary stream.
	/// </summary>
	private long headerLength;

	private StreamStorage storage;

	private BinaryReader extraReader;

	private BinaryWriter extraWriter;

	public BinaryReader MainReader
	{
		get
		{
			return mainReader;
		}
		set
		{
			mainReader = value;
		}
	}

	public BinaryReader SecondaryReader
	{
		get
		{
			return secondaryReader;
		}
		set
		{
			secondaryReader = value;
		}
	}

	public BinaryWriter MainWriter
	{
		get
		{
			return mainWriter;
		}
		set
		{
			mainWriter = value;
		}
	}

	public BinaryWriter SecondaryWriter
	{
		get
		{
			return secondaryWriter;
		}
	}

	public long StreamOffset
	{
		get
		{
			return streamOffset;
		}
		set
		{
			streamOffset = value;
		}
	}

	/// <summary>
	/// Only the writers are created here, each over an empty MemoryStream. The readers, storage and
	/// clipData stay null until LoadFromStream runs.
	/// </summary>
	public WordDocument()
	{
		mainWriter = new BinaryWriter(new MemoryStream());
		secondaryWriter = new BinaryWriter(new MemoryStream());
		extraWriter = new BinaryWriter(new MemoryStream());
	}

	internal ClipData Tables
	{
		get
		{
			return clipData;
		}
	}

	public BinaryReader ExtraReader
	{
		get
		{
			return extraReader;
		}
		set
		{
			extraReader = value;
		}
	}

	public BinaryWriter ExtraWriter
	{
		get
		{
			return extraWriter;
		}
	}

	public void LoadFromFile(string fileName)
	{
		using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
		{
			LoadFromStream(fileStream);
		}
	}

	public void LoadFromStream(Stream stream)
	{
		int num = 14;
		storage = new StreamStorage(stream);
		secondaryReader = new BinaryReader(storage.GetContainer().OpenStream(LanvoDex.Actions.PdfNamedAction.b("", num)));
		SecondaryReader.BaseStream.Position = 0L;
		clipData = new ClipData();
		clipData.Deserialize(SecondaryReader);
		headerLength = SecondaryReader.BaseStream.Position;
		mainReader = new BinaryReader(storage.GetContainer().OpenStream((!clipData.IsFlagSet) ? LanvoDex.Actions.PdfNamedAction.b("", num) : LanvoDex.Actions.PdfNamedAction.b("", num)));
		// The extra stream is optional. An InvalidOperationException from OpenStream is ignored,
		// and ExtraReader keeps its previous value, which is null on a first load.
		try
		{
			extraReader = new BinaryReader(storage.GetContainer().OpenStream(LanvoDex.Actions.PdfNamedAction.b("", num)));
		}
		catch (InvalidOperationException)
		{
		}
	}

	public void CloseStreams()
	{
		MainReader.Close();
		SecondaryReader.Close();
		MainWriter.Close();
		SecondaryWriter.Close();
	}

	public void CommitChanges()
	{
		MainReader.BaseStream.Position = 0L;
		// The whole main stream is copied into MainWriter at the writer's current position, so any
		// records already written there come first.
		MainWriter.Write(MainReader.ReadBytes((int)MainReader.BaseStream.Length));
		// Only the bytes between the header's end and StreamOffset are copied after the new
		// header. With headerLength 898 and StreamOffset 1024, 126 bytes follow.
		int count = (int)StreamOffset - (int)headerLength;
		clipData.Serialize(SecondaryWriter);
		SecondaryReader.BaseStream.Position = headerLength;
		SecondaryWriter.Write(SecondaryReader.ReadBytes(count));
	}

	public void WriteStructure(RecordBase record)
	{
		long offset = MainWriter.BaseStream.Position;
		record.Serialize(MainWriter);
		long length = MainWriter.BaseStream.Position - offset;
		// The record's runtime type decides which clipData fields are updated, and the first match
		// wins. Hyperlink records store only their offset, and any other type is written without
		// being recorded.
		if (record is SectionNode)
		{
			clipData.SectionOffset = offset;
			clipData.SectionLength = length;
		}
		else if (record is FootnoteNode)
		{
			clipData.FootnoteOffset = offset;
			clipData.FootnoteLength = length;
		}
		else if (record is HyperlinkNode)
		{
			clipData.HyperlinkOffset = offset;
		}
		else if (record is DrawingNode)
		{
			clipData.DrawingOffset = offset;
			clipData.DrawingLength = length;
		}
		else if (record is EntryCollectionRecord)
		{
			clipData.EntryCollectionOffset = offset;
			clipData.EntryCollectionLength = length;
		}
		else if (record is ImageNode)
		{
			clipData.ImageOffset = offset;
			clipData.ImageLength = length;
		}
		else if (record is OffsetIndexRecord)
		{
			clipData.OffsetIndexOffset = offset;
			clipData.OffsetIndexLength = length;
		}
		else if (record is ListNode2)
		{
			clipData.ListOffset = offset;
			clipData.ListLength = length;
		}
		else if (record is BookmarkNode)
		{
			clipData.BookmarkOffset = offset;
			clipData.BookmarkLength = length;
		}
	}

	internal void SaveToFile(string fileName)
	{
		using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
		{
			SaveToStream(fileStream);
			fileStream.Flush();
		}
	}

	internal void SaveToStream(Stream stream)
	{
		int num = 12;
		// The header is written again at position 0, so the saved secondary stream holds the
		// offsets recorded since clipData was last serialized.
		SecondaryWriter.BaseStream.Position = 0L;
		clipData.Serialize(SecondaryWriter);
		storage.GetContainer().Remove(LanvoDex.Actions.PdfNamedAction.b("", num));
		storage.GetContainer().Add(LanvoDex.Actions.PdfNamedAction.b("", num), SecondaryWriter.BaseStream);
		string name = clipData.IsFlagSet ? LanvoDex.Actions.PdfNamedAction.b("", num) : LanvoDex.Actions.PdfNamedAction.b("", num);
		storage.GetContainer().Remove(name);
		storage.GetContainer().Add(name, MainWriter.BaseStream);
		SetFlag(MainReader.BaseStream);
		storage.GetContainer().Remove(LanvoDex.Actions.PdfNamedAction.b("", num));
		storage.GetContainer().Add(LanvoDex.Actions.PdfNamedAction.b("", num), ExtraWriter.BaseStream);
		storage.Save(stream);
	}

	/// <summary>
	/// Sets the top bit of the 16-bit value at HeaderOffset + 6 in place, so 0x1234 becomes 0x9234
	/// and an already set bit stays set. The stream position is saved and restored, so callers see
	/// no movement.
	/// </summary>
	private void SetFlag(Stream stream)
	{
		long position = stream.Position;
		byte[] array = new byte[2];
		int num = (int)clipData.HeaderOffset + 6;
		stream.Position = num;
		stream.Read(array, 0, 2);
		ushort value = BitConverter.ToUInt16(array, 0);
		value = (ushort)(value | 0x8000u);
		byte[] bytes = BitConverter.GetBytes(value);
		stream.Position = num;
		stream.Write(bytes, 0, 2);
		stream.Position = position;
	}
}
