// Written from its callers (ListStyleWriter, ListStyleTracker, WordBinaryDocument, DocumentChunkReader.OleObjects): the .doc list tables, MS-DOC PlfLst (LSTF + LVLs) and PlfLfo (LFO + LFOData).
// ListContext is the LSTF the .doc exporter builds (LzwCompressor: lsid, tplc, rgistdPara, fSimpleList 0x1 / fHybrid 0x10, its LVLs).
global using ListContext = LzwCompressor;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Formatting;

/// <summary>
/// The lists (LSTF) and list format overrides (LFO) of a .doc file. A paragraph's ilfo is the 1-based index
/// of its LFO; the LFO names the list by its lsid.
/// </summary>
internal class ListIdProvider
{
	private readonly ListContextCollection lists = new ListContextCollection();

	private readonly ListOverrideInfoCollection overrides = new ListOverrideInfoCollection();

	internal ListIdProvider()
	{
	}

	/// <summary>
	/// Reads the table stream's PlfLst and PlfLfo at the FIB's fcPlfLst/lcbPlfLst and fcPlfLfo/lcbPlfLfo
	/// (pairs 73 and 74 of FibRgFcLcb97: FrameRecord.Slot73 and Slot74).
	/// </summary>
	internal ListIdProvider(FileInformationBlock fib, Stream stream)
	{
		DataSection plfLst = fib.Clx.Slot73;
		stream.Position = plfLst.int_0;
		int listCount = BinaryIoHelper.ReadInt16(stream);
		for (int i = 0; i < listCount; i++)
		{
			lists.Add(new ListContext(stream));
		}
		foreach (ListContext list in lists)
		{
			list.ReadEntries(stream);
		}
		DataSection plfLfo = fib.Clx.Slot74;
		if (plfLfo.int_1 == 0)
		{
			return;
		}
		stream.Position = plfLfo.int_0;
		int overrideCount = BinaryIoHelper.ReadInt32(stream);
		for (int i = 0; i < overrideCount; i++)
		{
			overrides.Add(new ListOverrideInfo(stream));
		}
		foreach (ListOverrideInfo info in overrides)
		{
			info.ReadData(stream);
		}
	}

	internal ListContextCollection Lists()
	{
		return lists;
	}

	internal ListOverrideInfoCollection Overrides()
	{
		return overrides;
	}

	/// <summary>
	/// Adds the list (once) and an LFO of its own without overridden levels; returns the LFO's ilfo.
	/// </summary>
	internal short loz(ListContext context, ListFormat listFormat, IParentNode parent)
	{
		if (lists.FindById(context.FirstCode) == null)
		{
			lists.Add(context);
		}
		overrides.Add(new ListOverrideInfo(context.FirstCode));
		return (short)overrides.Count;
	}

#if WELRITEC_DOC_WRITER_UNUSED // called only by the out .doc writer's ListStyleTracker
	/// <summary>
	/// As loz, and the LFO takes the overridden levels of the document's list override named by the format.
	/// </summary>
	internal short loy(ListContext context, ListFormat listFormat, IParentNode parent)
	{
		short ilfo = loz(context, listFormat, parent);
		ListOverride entry = listFormat.Document.ListOverrides.FindByName(listFormat.LFOStyleName);
		if (entry != null)
		{
			ListStyleWriter.SaveOverrideLevels(entry, overrides.Get(ilfo - 1), parent);
		}
		return ilfo;
	}
#endif

	/// <summary>
	/// PlfLst (cLst, the LSTFs) followed by the LVLs of each list; returns the size of the PlfLst alone (lcbPlfLst).
	/// </summary>
	internal int WriteHeader(Stream stream)
	{
		long start = stream.Position;
		BinaryIoHelper.WriteInt16(stream, (short)lists.Count);
		foreach (ListContext list in lists)
		{
			list.Save(stream);
		}
		int size = (int)(stream.Position - start);
		foreach (ListContext list in lists)
		{
			list.WriteEntries(stream);
		}
		return size;
	}

	/// <summary>
	/// PlfLfo: lfoMac, the LFOs, then each LFO's LFOData; returns its size (lcbPlfLfo).
	/// </summary>
	internal int WriteIndex(Stream stream)
	{
		long start = stream.Position;
		BinaryIoHelper.WriteInt32(stream, overrides.Count);
		foreach (ListOverrideInfo info in overrides)
		{
			info.Save(stream);
		}
		foreach (ListOverrideInfo info in overrides)
		{
			info.SaveData(stream);
		}
		return (int)(stream.Position - start);
	}

	/// <summary>
	/// SttbListNames: an extended string table with an empty name for each list; returns its size.
	/// </summary>
	internal int WriteData(Stream stream)
	{
		long start = stream.Position;
		BinaryIoHelper.WriteUInt16(stream, 0xFFFF);
		BinaryIoHelper.WriteUInt16(stream, (ushort)lists.Count);
		BinaryIoHelper.WriteUInt16(stream, 0);
		for (int i = 0; i < lists.Count; i++)
		{
			BinaryIoHelper.WriteUInt16(stream, 0);
		}
		return (int)(stream.Position - start);
	}
}

/// <summary>
/// The lists of the list table; found by their lsid.
/// </summary>
internal class ListContextCollection : List<ListContext>
{
	internal ListContext FindById(int listId)
	{
		foreach (ListContext list in this)
		{
			if (list.FirstCode == listId)
			{
				return list;
			}
		}
		return null;
	}
}

/// <summary>
/// The LFOs, in ilfo order.
/// </summary>
internal class ListOverrideInfoCollection : List<ListOverrideInfo>
{
	internal ListOverrideInfo Get(int index)
	{
		return this[index];
	}
}

/// <summary>
/// The LVLs of one list.
/// </summary>
internal class SavedLevelList : List<ListLevel2>
{
	internal ListLevel2 GetLevel(int index)
	{
		return this[index];
	}
}

/// <summary>
/// One LFO (lsid, two 4-byte fields kept as Identifier and Flags, clfolvl, ibstFltAutoNum, grfhic) and its LFOLVLs.
/// </summary>
internal class ListOverrideInfo
{
	private readonly int listId;

	private readonly List<SavedOverrideLevel> levels = new List<SavedOverrideLevel>();

	internal int Identifier;

	internal int Flags;

	private int levelCount;

	internal ListOverrideInfo(int listId)
	{
		this.listId = listId;
	}

	/// <summary>
	/// Reads an LFO (16 bytes); its LFOLVLs follow later in its LFOData (ReadData).
	/// </summary>
	internal ListOverrideInfo(Stream stream)
	{
		listId = BinaryIoHelper.ReadInt32(stream);
		Identifier = BinaryIoHelper.ReadInt32(stream);
		Flags = BinaryIoHelper.ReadInt32(stream);
		levelCount = stream.ReadByte();
		stream.Position += 3;
	}

	internal int GetListId()
	{
		return listId;
	}

	internal List<SavedOverrideLevel> Levels()
	{
		return levels;
	}

	internal void Save(Stream stream)
	{
		BinaryIoHelper.WriteInt32(stream, listId);
		BinaryIoHelper.WriteInt32(stream, Identifier);
		BinaryIoHelper.WriteInt32(stream, Flags);
		stream.WriteByte((byte)levels.Count);
		stream.WriteByte(0);
		stream.WriteByte(0);
		stream.WriteByte(0);
	}

	/// <summary>
	/// LFOData: cp (0xFFFFFFFF), then the LFOLVLs.
	/// </summary>
	internal void SaveData(Stream stream)
	{
		BinaryIoHelper.WriteInt32(stream, -1);
		foreach (SavedOverrideLevel level in levels)
		{
			level.Save(stream);
		}
	}

	/// <summary>
	/// LFOData: cp, then clfolvl LFOLVLs.
	/// </summary>
	internal void ReadData(Stream stream)
	{
		BinaryIoHelper.ReadInt32(stream);
		for (int i = 0; i < levelCount; i++)
		{
			levels.Add(new SavedOverrideLevel(stream));
		}
	}
}

/// <summary>
/// One LFOLVL: iStartAt, iLvl (4 bits), fStartAt (0x10), fFormatting (0x20), three more bytes, and the LVL when fFormatting.
/// </summary>
internal class SavedOverrideLevel
{
	internal int StartAt;

	internal int LevelIndex;

	internal bool OverrideStartAt;

	internal bool OverrideFormatting;

	internal byte Reserved1;

	internal byte Reserved2;

	internal byte Reserved3;

	internal ListLevel2 Level;

	internal SavedOverrideLevel(bool hasLevel)
	{
		if (hasLevel)
		{
			Level = new ListLevel2();
		}
	}

	internal SavedOverrideLevel(Stream stream)
	{
		StartAt = BinaryIoHelper.ReadInt32(stream);
		int flags = stream.ReadByte();
		LevelIndex = flags & 15;
		OverrideStartAt = (flags & 16) != 0;
		OverrideFormatting = (flags & 32) != 0;
		Reserved1 = (byte)stream.ReadByte();
		Reserved2 = (byte)stream.ReadByte();
		Reserved3 = (byte)stream.ReadByte();
		if (OverrideFormatting)
		{
			Level = new ListLevel2(stream);
		}
	}

	internal void Save(Stream stream)
	{
		BinaryIoHelper.WriteInt32(stream, StartAt);
		stream.WriteByte((byte)((LevelIndex & 15) | (OverrideStartAt ? 16 : 0) | (OverrideFormatting ? 32 : 0)));
		stream.WriteByte(Reserved1);
		stream.WriteByte(Reserved2);
		stream.WriteByte(Reserved3);
		if (OverrideFormatting && Level != null)
		{
			Level.WriteToStream(stream);
		}
	}
}

/// <summary>
/// The names ListStyleWriter uses on the LSTF.
/// </summary>
internal partial class LzwCompressor
{
	internal SavedLevelList Levels()
	{
		return Entries;
	}

	internal bool IsSimple()
	{
		return HasFlagOne;
	}

	internal bool IsHybrid()
	{
		return HasFlagSixteen;
	}
}
