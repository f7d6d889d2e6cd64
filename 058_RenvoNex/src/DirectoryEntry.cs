/// <summary>
/// Holds one 128-byte directory record of a structured-storage file and moves it to and from a
/// binary stream in a fixed field order. The left sibling, right sibling and child fields link to
/// other records by index, and NoStreamId in them means there is no link. The parameterless
/// constructor sets up an empty, black record with no links, and the other constructors build on
/// it. The reader constructor and WriteTo use the same layout: 64+2+1+1+4+4+4+16+4+8+8+4+4+4 = 128
/// bytes.
/// </summary>
internal class DirectoryEntry
{
    internal const int EntrySize = 128;

    /// <summary>
    /// Equal to uint.MaxValue; the constructors put it in the link fields, and sometimes in
    /// StartSector, when nothing is set.
    /// </summary>
    internal const uint NoStreamId = 4294967295u;

    private const int NameBufferSize = 64;

    private const int ClassIdSize = 16;

    internal string Name;

    internal EntryKind EntryKind;

    internal DirEntryColor NodeColor;

    internal uint LeftSiblingId;

    internal uint RightSiblingId;

    internal uint ChildId;

    internal System.Guid ClassId;

    internal uint StateBits;

    internal ulong CreationTime;

    internal ulong ModifiedTime;

    internal uint StartSector;

    internal long StreamSize;

    internal bool IsLoaded;

    internal DirectoryEntry()
    {
        this.EntryKind = EntryKind.Empty;
        this.NodeColor = DirEntryColor.Black;
        this.LeftSiblingId = 4294967295u;
        this.RightSiblingId = 4294967295u;
        this.ChildId = 4294967295u;
        this.ClassId = System.Guid.Empty;
    }

    internal DirectoryEntry(string name, bool isRoot, System.Guid classId) : this()
    {
        this.Name = name;
        this.EntryKind = (isRoot ? EntryKind.Root : EntryKind.Storage);
        this.ClassId = classId;
        // The root gets NoStreamId as its start sector, while a storage entry starts at 0.
        this.StartSector = (isRoot ? 4294967295 : 0);
    }

    internal DirectoryEntry(string name, EntryKind entryKind, long streamSize) : this()
    {
        this.Name = name;
        this.EntryKind = entryKind;
        this.StreamSize = streamSize;
        this.StartSector = 4294967295u;
    }

    /// <summary>
    /// The reader must sit at the start of a record. An empty record is not parsed past its kind
    /// byte, but the stream is still moved to the next 128-byte boundary.
    /// </summary>
    internal DirectoryEntry(System.IO.BinaryReader reader)
    {
        int position = (int)reader.BaseStream.Position;

        byte[] bytes;
        bytes = reader.ReadBytes(64);

        int nameLength;

        nameLength = reader.ReadUInt16();
        if (nameLength > 0)
        {
            // The stored length counts bytes and includes a 2-byte terminator, so it cannot be
            // larger than the 64-byte name buffer.
            if (nameLength > bytes.Length)
            {
                throw new System.InvalidOperationException("The structured storage seems to be corrupt.");
            }
            // For example, "Root" is 8 bytes in UTF-16, so it is stored with length 10, and 10-2 =
            // 8 bytes are decoded.
            this.Name = System.Text.Encoding.Unicode.GetString(bytes, 0, nameLength - 2);
        }
        else
        {
            this.Name = null;
        }
        this.EntryKind = (EntryKind)reader.ReadByte();
        if (this.EntryKind == EntryKind.Empty)
        {
            reader.BaseStream.Position = (position + 128);
            return;
        }
        this.NodeColor = (DirEntryColor)reader.ReadByte();
        this.LeftSiblingId = reader.ReadUInt32();
        this.RightSiblingId = reader.ReadUInt32();
        this.ChildId = reader.ReadUInt32();
        this.ClassId = new System.Guid(reader.ReadBytes(16));
        this.StateBits = reader.ReadUInt32();
        this.CreationTime = reader.ReadUInt64();
        this.ModifiedTime = reader.ReadUInt64();
        this.StartSector = reader.ReadUInt32();
        // Only 32 bits of the size are read, and the following ReadInt32 skips the last 4 bytes of
        // the record.
        this.StreamSize = reader.ReadUInt32();
        reader.ReadInt32();
    }

    /// <summary>
    /// The name is limited to 62 bytes, which is 31 UTF-16 units, so that the zero-filled 64-byte
    /// buffer always keeps room for the terminator. An empty or null name is written as zeros with
    /// length 0.
    /// </summary>
    internal void WriteTo(System.IO.BinaryWriter writer)
    {
        int nameLength;
        byte[] nameBytes;
        byte[] nameBuffer = new byte[64];
        if (EmailUtilities.HasText(this.Name))
        {
            nameBytes = System.Text.Encoding.Unicode.GetBytes(this.Name);
            if (nameBytes.Length > 62)
            {
                throw new System.InvalidOperationException(string.Format("The name '{0}' is too long for writing to structured storage.", this.Name));
            }
            System.Array.Copy(nameBytes, 0, nameBuffer, 0, nameBytes.Length);
            nameLength = nameBytes.Length + 2;
        }
        else
        {
            nameLength = 0;
        }
        writer.Write(nameBuffer);
        writer.Write((ushort)nameLength);
        writer.Write((byte)this.EntryKind);
        writer.Write((byte)this.NodeColor);
        writer.Write(this.LeftSiblingId);
        writer.Write(this.RightSiblingId);
        writer.Write(this.ChildId);
        writer.Write(this.ClassId.ToByteArray());
        writer.Write(this.StateBits);
        writer.Write(this.CreationTime);
        writer.Write(this.ModifiedTime);
        writer.Write(this.StartSector);
        // The size is cut to 32 bits to match the reader, and Write(0) writes an int, which
        // supplies the final 4 zero bytes.
        writer.Write((uint)this.StreamSize);
        writer.Write(0);
    }
}
