/*
 * Builds a compound-file container for a message. Each Write method writes its stream's bytes
 * immediately as a block chain and records it in a directory tree rooted at _entry. Save then
 * flattens that tree and places the mini stream, mini FAT and directory. It flushes the block
 * table and finally writes the header into the space reserved at offset zero. Small streams go
 * into _smallData in 64-byte blocks tracked by _miniFat, and large ones go straight to the output
 * with blocks tracked by _bat. Save can run only once, and nothing may be added after it.
 */
using System;
using System.IO;
using System.Text;

internal sealed class MsgFileWriter
{
	private readonly Stream _stream;
	private readonly CompoundFileHeader _head;
	private readonly StreamRecordTable _bat;
	private readonly ItemCollection3 _miniFat;
	private readonly MemoryStream _smallData;
	private DirectoryEntry _entry;
	internal const string RootEntryName = "Root Entry";
	internal const string NameIdStorageName = "__nameid_version1.0";
	internal const string PropertiesStreamName = "__properties_version1.0";
	private const string AttachStorageFormat = "__attach_version1.0_#{0:X8}";
	private const string RecipStorageFormat = "__recip_version1.0_#{0:X8}";
	private const string StreamNameFormat = "__substg1.0_{0:X8}";
	private const uint EndOfChain = 0xFFFFFFFE;
	private const int MiniBlockSize = 64;
	/// <summary>
	/// Set only by the filename constructor, so Save closes only a stream this writer opened
	/// itself.
	/// </summary>
	private readonly bool _ownsStream;
	public MsgFileWriter(string filename) : this(File.Create(filename))
	{
		_ownsStream = true;
	}
	public MsgFileWriter(Stream stream)
	{
		BlockMath.SetBlockSize(BlockMath.BlockSize.Size512);
		_stream = stream;
		// Skips the first 512-byte block so the header can be written there last, once every
		// sector position is known.
		_stream.Position = BlockMath.get_BlockSize();
		_head = new CompoundFileHeader();
		_bat = new StreamRecordTable(_stream, _head);
		_miniFat = new ItemCollection3();
		_smallData = new MemoryStream();
		_entry = new DirectoryEntry(RootEntryName);
	}
	internal string GetAttachmentStorageName(int attachIndex)
	{
		return string.Format(AttachStorageFormat, attachIndex);
	}
	internal string GetRecipientStorageName(int recipIndex)
	{
		return string.Format(RecipStorageFormat, recipIndex);
	}
	internal void WritePropertiesStream(byte[] propertyData, string folderName)
	{
		AddStream(PropertiesStreamName, new MemoryStream(propertyData), folderName);
	}
	internal void WritePropertyEntry(PropertyItem property, string folderName)
	{
		AddStream(property.RawId(), property.Bytes(), folderName);
	}
	internal void WriteNameIdStorage()
	{
		AddStorage(NameIdStorageName, RootEntryName);
	}
	internal void WriteAttachmentStorage(int attachmentIndex)
	{
		string folderName = GetAttachmentStorageName(attachmentIndex);
		AddStorage(folderName, RootEntryName);
	}
	internal void WriteRecipientStorage(int recipientIndex)
	{
		string folderName = GetRecipientStorageName(recipientIndex);
		AddStorage(folderName, RootEntryName);
	}
	internal void WritePropertyValue(long property, byte[] buffer, string folderName, PropertyBag properties)
	{
		// The low 16 bits of the tag pick the handling. A tag ending in 0x001F with a 10-byte
		// buffer writes the bytes to their own stream and records a length of 12, because the
		// UTF-16 terminator adds two bytes.
		int type = (int) (property & 0xFFFF);
		switch (type)
		{
			case 0x1E:
				AddStream(property, buffer, folderName);
				PropertyItem prop = new PropertyItem(property, (byte[]) null);
				// The ASCII terminator adds one byte, so a 10-byte buffer is recorded as 11.
				prop.SetLongData(buffer.Length + Encoding.ASCII.GetBytes("\0").Length);
				properties.GetRecords().__n5feceb66ffc86f38d952786c(property, prop);
				break;
			case 0x1F:
				AddStream(property, buffer, folderName);
				PropertyItem prop2 = new PropertyItem(property, (byte[]) null);
				prop2.SetLongData(buffer.Length + Encoding.Unicode.GetBytes("\0").Length);
				properties.GetRecords().__n5feceb66ffc86f38d952786c(property, prop2);
				break;
			case 0x102:
				AddStream(property, buffer, folderName);
				PropertyItem prop3 = new PropertyItem(property, (byte[]) null);
				// The recorded length is the buffer length alone, paired with a fixed second
				// value.
				prop3.SetPairData(buffer.Length, 0x0300EA07L);
				properties.GetRecords().__n5feceb66ffc86f38d952786c(property, prop3);
				break;
			default:
				// Other types get no separate stream; their bytes are kept inline in the property
				// record.
				properties.GetRecords().__n5feceb66ffc86f38d952786c(property, new PropertyItem(property, buffer));
				break;
		}
	}
	internal void WriteObjectProperty(PropertyRecord record, string folderName, PropertyBag properties)
	{
		WritePropertyValue(record.bii(), record.bij(), folderName, properties);
	}
	internal void Save()
	{
		DirectoryEntries entries = new DirectoryEntries();
		// Flattening comes first because the root lands at index 0, and the next lines fill in its
		// start sector and size from the mini stream.
		WriteDirectoryEntries(_entry, entries, true);
		_entry = null;
		int blockCount;
		if (_smallData.Length > 0)
		{
			entries.hlm(0u).StartSector = WriteBlocks(_smallData, true, out blockCount);
			entries.hlm(0u).StreamSize = _smallData.Length;
			_head.firstMiniFatSector = WriteBlocks(_miniFat.ghw(), true, out _head.miniFatSectorCount);
		}
		else
		{
			_head.firstMiniFatSector = EndOfChain;
		}
		// The directory is written after the mini data so its sector follows theirs. The block
		// table is written next, and the header last because it holds all these positions.
		_head.firstDirectorySector = WriteBlocks(entries.hlm(), true, out blockCount);
		_bat.WriteItems();
		_stream.Position = 0;
		_head.mci(new BinaryWriter(_stream, Encoding.Unicode));
		_stream.Position = _stream.Length;
		if (_ownsStream)
		{
			_stream.Close();
		}
	}
	private uint WriteBlocks(MemoryStream stm, bool bigBlocks, out int blockCount)
	{
		blockCount = 0;
		if (stm.Length == 0)
		{
			return EndOfChain;
		}
		// Passing bigBlocks true forces the main stream even for short data, as Save does for the
		// mini stream, mini FAT and directory.
		bool isBig = _head.IsLargeStream(stm.Length) || bigBlocks;
		ItemCollection3 table = isBig ? _bat : _miniFat;
		Stream target = isBig ? _stream : _smallData;
		int blockSize = isBig ? BlockMath.get_BlockSize() : MiniBlockSize;
		uint pos = BlockMath.OffsetToBlock(target.Position, isBig);
		stm.Position = 0;
		BinaryHelper.CopyStream(stm, target);
		// Padding to a whole block keeps the next call's start on a block boundary, so
		// OffsetToBlock gives an exact index.
		BinaryHelper.AlignStreamPosition(target, blockSize);
		blockCount = BinaryHelper.FloorQuotient(stm.Length, blockSize);
		// The chain is contiguous: with pos 5 and blockCount 3 the table gains 6, 7, then
		// EndOfChain. The table's own next slot must match pos for this to line up.
		for (uint i = 1; i < blockCount; i++)
		{
			table.Add(pos + i);
		}
		table.Add(EndOfChain);
		return pos;
	}
	private string FormatStreamName(long id)
	{
		// X8 gives at least eight upper-case hex digits, so id 0x1F becomes
		// "__substg1.0_0000001F".
		return string.Format(StreamNameFormat, id);
	}
	private void AddStream(long id, byte[] buffer, string folderName)
	{
		string nameId = FormatStreamName(id);
		AddStream(nameId, new MemoryStream(buffer), folderName);
	}
	private void AddStream(string name, MemoryStream stm, string folderName)
	{
		int bytesWritten;
		uint sectionIndex = WriteBlocks(stm, false, out bytesWritten);
		DirectoryEntry stmDirEntry = new DirectoryEntry(name, sectionIndex, stm.Length);
		// A folder name equal to the root's name puts the entry under the root itself. Any other
		// name adds it to the collection of the entry that kpy(folderName) returns, one level
		// down.
		if (_entry.kpw() == folderName)
		{
			_entry.kpy().Add(name, stmDirEntry);
		}
		else
		{
			_entry.kpy(folderName).kpy().Add(name, stmDirEntry);
		}
	}
	private void AddStorage(string folderName, string section)
	{
		DirectoryEntry entry = new DirectoryEntry(folderName);
		if (_entry.kpw() == section)
		{
			_entry.kpy().Add(folderName, entry);
		}
		else
		{
			_entry.kpy(section).kpy().Add(folderName, entry);
		}
	}
	private void WriteDirectoryEntries(DirectoryEntry currentEntry, DirectoryEntries entries, bool isLastSibling)
	{
		// Pre-order walk: each node is added, its children follow, then its right sibling. For a
		// root with stream A, storage B holding stream C, and stream D, the indices are root 0
		// (child 1), A 1 (right 2), B 2 (child 3), C 3, B right 4, D 4.
		bool isRoot = currentEntry.kpw() == RootEntryName;
		Guid classId = isRoot ? new Guid("{00020d0b-0000-0000-c000-000000000046}") : Guid.Empty;
		DirectoryEntry2 dirEntry = new DirectoryEntry2(currentEntry.kpw(), isRoot, classId);
		entries.Add(dirEntry);
		if (currentEntry.kpy().Count > 0)
		{
			dirEntry.ChildId = (uint) entries.Count;
		}
		int index = 0;
		foreach (DirectoryEntry child in currentEntry.kpy().Values)
		{
			// A value of -1 marks a storage, which recurses; any other value is taken as a stream
			// length.
			if (child.kpx() != -1L)
			{
				DirectoryEntry2 streamEntry = new DirectoryEntry2(child.kpw(), ResponseFormat.Stream, child.kpx());
				streamEntry.StartSector = child.kpz();
				entries.Add(streamEntry);
				if (index < currentEntry.kpy().Count - 1)
				{
					streamEntry.RightSiblingId = (uint) entries.Count;
				}
			}
			else
			{
				WriteDirectoryEntries(child, entries, index == currentEntry.kpy().Count - 1);
			}
			index++;
		}
		if (!isLastSibling)
		{
			// This is set after the recursion, so it points past the storage's whole subtree to
			// its next sibling.
			dirEntry.RightSiblingId = (uint) entries.Count;
		}
	}
}
