/*
 * Holds one fixed 128-byte directory record: a UTF-16 name, entry type, color, left and right
 * sibling ids, child id, class GUID, state bits, two timestamps, start sector and size. The
 * BinaryReader constructor parses a record from the current stream position, and WriteEntry writes
 * the same layout field by field, so the two must change together.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class DirectoryEntry
{
    internal const int EntrySize = 128;
    /// <summary>
    /// Marks a missing sibling, child or sector id; the parameterless constructor sets all three
    /// links to it.
    /// </summary>
    internal const uint UnsetValue = uint.MaxValue;
    private const int NameBufferSize = 64;
    private const int ClassIdLength = 16;
    private const int TrailerSize = 20;

    internal uint ChildId;

    internal Guid ClassId;

    internal long CreationTime;

    internal DirEntryColor Color;

    internal DirEntryType EntryType;

    internal bool IsDirty;

    internal uint LeftSiblingId;

    internal long ModifiedTime;

    internal string Name;

    internal uint RightSiblingId;

    internal uint StartSector;

    internal long StreamSize;

    internal uint StateBits;

    internal DirectoryEntry()
    {
        EntryType = DirEntryType.Invalid;
        Color = DirEntryColor.Black;
        LeftSiblingId = UnsetValue;
        RightSiblingId = UnsetValue;
        ChildId = UnsetValue;
        ClassId = Guid.Empty;
    }

    internal DirectoryEntry(string name, bool isStorage, Guid classId)
        : this()
    {
        Name = name;
        EntryType = (isStorage ? DirEntryType.UserStorage : DirEntryType.UserStream);
        ClassId = classId;
        // Storages get uint.MaxValue as start sector because (uint)(-1) wraps to it; streams start
        // at sector 0.
        StartSector = (uint)(isStorage ? (-1) : 0);
    }

    internal DirectoryEntry(string name, DirEntryType entryType, long streamSize)
        : this()
    {
        Name = name;
        EntryType = entryType;
        StreamSize = streamSize;
        StartSector = uint.MaxValue;
    }

    internal DirectoryEntry(BinaryReader reader)
    {
        int position = (int)reader.BaseStream.Position;
        // A record shorter than the 64-byte name area, or one whose stored name length is over 64,
        // stops parsing early and leaves the other fields at their defaults.
        byte[] nameBytes = reader.ReadBytes(64);
        if (nameBytes.Length < 64)
        {
            return;
        }
        int nameLength = reader.ReadUInt16();
        if (nameLength > 64)
        {
            return;
        }
        if (nameLength <= 0)
        {
            Name = null;
        }
        else
        {
            if (nameLength > nameBytes.Length)
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 16));
            }
            // The stored length counts the two-byte terminator, which is dropped: a length of 10
            // decodes 8 bytes, which is four characters.
            Name = Encoding.Unicode.GetString(nameBytes, 0, nameLength - 2);
        }
        EntryType = (DirEntryType)reader.ReadByte();
        if (EntryType == DirEntryType.Invalid)
        {
            // An invalid entry skips the rest of its record by moving to its start offset plus
            // EntrySize.
            reader.BaseStream.Position = position + 128;
            return;
        }
        Color = (DirEntryColor)reader.ReadByte();
        LeftSiblingId = reader.ReadUInt32();
        RightSiblingId = reader.ReadUInt32();
        ChildId = reader.ReadUInt32();
        ClassId = new Guid(reader.ReadBytes(16));
        StateBits = reader.ReadUInt32();
        CreationTime = reader.ReadInt64();
        // The last 20 bytes (modified time, start sector, size and a reserved int) are read only
        // when CanRead allows them; otherwise those fields stay zero.
        if (CommonUtility.CanRead(reader, 20))
        {
            ModifiedTime = reader.ReadInt64();
            StartSector = reader.ReadUInt32();
            StreamSize = reader.ReadUInt32();
            reader.ReadInt32();
        }
    }

    internal void WriteEntry(BinaryWriter writer)
    {
        byte[] nameBuffer = new byte[64];
        int nameLength;
        if (!CommonUtility.IsNotNullOrEmpty(Name))
        {
            nameLength = 0;
        }
        else
        {
            byte[] bytes = Encoding.Unicode.GetBytes(Name);
            // Names over 62 bytes are rejected so the terminator still fits in the 64-byte buffer;
            // for "Root", 8 bytes are copied and 10 is written as the length.
            if (bytes.Length > 62)
            {
                throw new InvalidOperationException(string.Format(PdfNamedAction.DecryptString("", 10), Name));
            }
            Array.Copy(bytes, 0, nameBuffer, 0, bytes.Length);
            nameLength = bytes.Length + 2;
        }
        writer.Write(nameBuffer);
        writer.Write((ushort)nameLength);
        writer.Write((byte)EntryType);
        writer.Write((byte)Color);
        writer.Write(LeftSiblingId);
        writer.Write(RightSiblingId);
        writer.Write(ChildId);
        writer.Write(ClassId.ToByteArray());
        writer.Write(StateBits);
        writer.Write(CreationTime);
        writer.Write(ModifiedTime);
        writer.Write(StartSector);
        // The size is cut to 32 bits, and the trailing Write(0) writes the 4-byte reserved int,
        // which makes the record exactly 128 bytes.
        writer.Write((uint)StreamSize);
        writer.Write(0);
    }
}
