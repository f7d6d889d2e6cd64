/*
 * Holds one 128-byte compound-file directory entry. The constructors build root, storage or stream
 * entries in memory or parse one from a reader, and Write emits the fields in the order the reader
 * consumes them: a 64-byte UTF-16 name, its byte length, type, color, sibling and child ids,
 * CLSID, state bits, two timestamps, start sector, a 32-bit size and four padding bytes.
 */
using System;
using LanvoDex.General.Paper.Base.FileSystem;

internal class Node2
{
    /// <summary>
    /// The length in bytes of a single directory entry.
    /// </summary>
    internal const int EntrySize = 128;

    /// <summary>
    /// Structured Storage Documentation MS-CFB (http://msdn.microsoft.com/en-us/library/dd942138.aspx) refers to a 32-bit unsigned integer as a predefined constant to indicate the "THIS DIRECTORY ENTRY IS NONEXISTENT".
    /// </summary>
    internal const uint UnsetValue = 0xFFFFFFFF;

    private const int NAME_BUFFER_LENGTH_BYTES = 64;
    private const int CLSID_LENGTH_BYTES = 16;
    private const int TRAILER_LENGTH_BYTES = 20;

    internal uint ChildId;
    internal Guid ClassId;
    internal long CreationTime;
    internal DirEntryColor Color;
    internal DirEntryType EntryType;
    internal bool IsStorage;
    internal uint LeftSiblingId;
    internal long ModificationTime;
    internal string Name;
    internal uint RightSiblingId;
    internal uint StartSector;
    internal long StreamSize;
    internal uint StateBits;

    internal Node2()
    {
        this.EntryType = DirEntryType.Invalid;
        this.Color = DirEntryColor.Black;
        this.LeftSiblingId = Node2.UnsetValue;
        this.RightSiblingId = Node2.UnsetValue;
        this.ChildId = Node2.UnsetValue;
        this.ClassId = Guid.Empty;
    }

    internal Node2(string name, bool infrastucture, Guid clsid)
        : this()
    {
        this.Name = name;
        this.EntryType = infrastucture ? DirEntryType.Root : DirEntryType.Directory;
        this.ClassId = clsid;
        this.StartSector = infrastucture ? Node2.UnsetValue : 0u;
    }

    internal Node2(string name, DirEntryType entryType, long streamLength)
        : this()
    {
        this.Name = name;
        this.EntryType = entryType;
        this.StreamSize = streamLength;
        this.StartSector = Node2.UnsetValue;
    }

    /// <summary>
    /// Does not chain to the parameterless constructor, so an early return leaves the ids at zero
    /// rather than UnsetValue.
    /// </summary>
    internal Node2(System.IO.BinaryReader reader)
    {
        int position = (int)reader.BaseStream.Position;
        byte[] bs = reader.ReadBytes(NAME_BUFFER_LENGTH_BYTES);
        // A short read at end of stream returns with every field at its default.
        if (bs.Length < NAME_BUFFER_LENGTH_BYTES) return;

        int length = reader.ReadUInt16();
        if (length > NAME_BUFFER_LENGTH_BYTES) return;

        if (length > 0)
        {
            if (length > bs.Length) throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
            // The stored length counts the two-byte terminator, which is dropped; for example, a
            // 10-char name is stored as 22 and decoded from 20 bytes.
            this.Name = System.Text.Encoding.Unicode.GetString(bs, 0, length - 2);
        }
        else
            this.Name = null;
        this.EntryType = (DirEntryType)reader.ReadByte();
        if (this.EntryType == DirEntryType.Invalid)
        {
            // Moving to the start offset plus 128 keeps the reader aligned on the next entry even
            // though the rest was not parsed.
            reader.BaseStream.Position = position + EntrySize;
            return;
        }

        this.Color = (DirEntryColor)reader.ReadByte();

        this.LeftSiblingId = reader.ReadUInt32();
        this.RightSiblingId = reader.ReadUInt32();
        this.ChildId = reader.ReadUInt32();

        this.ClassId = new Guid(reader.ReadBytes(CLSID_LENGTH_BYTES));

        this.StateBits = reader.ReadUInt32();

        this.CreationTime = reader.ReadInt64();
        // The remaining 20 bytes are read only when this check returns true; otherwise those
        // fields keep their defaults.
        if (sprḬ.ᜀ(reader, TRAILER_LENGTH_BYTES))
        {
            this.ModificationTime = reader.ReadInt64();

            this.StartSector = reader.ReadUInt32();

            this.StreamSize = reader.ReadUInt32();
            // Discards the last four bytes, matching the padding that Write emits.
            reader.ReadInt32();
        }
        else
            return;

    }

    internal void Write(System.IO.BinaryWriter writer)
    {
        #region Prepare
        byte[] buf = new byte[NAME_BUFFER_LENGTH_BYTES];
        int bytesInTheName;
        if (sprḬ.ᜋ(this.Name))
        {
            byte[] bs = System.Text.Encoding.Unicode.GetBytes(this.Name);
            // Two bytes of the 64-byte buffer are kept for the terminator, so the encoded name may
            // use at most 62 bytes, or 31 UTF-16 units.
            if (bs.Length > NAME_BUFFER_LENGTH_BYTES - 2) throw new InvalidOperationException(string.Format("The length of directory name '{0}' exceeds 32-char limit.", this.Name));
            System.Array.Copy(bs, 0, buf, 0, bs.Length);
            // The buffer starts zeroed, so the terminator bytes are already in place and only the
            // count must include them.
            bytesInTheName = bs.Length + 2;
        }
        else
            bytesInTheName = 0;
        #endregion

        writer.Write(buf);
        writer.Write((ushort)bytesInTheName);
        writer.Write((byte)this.EntryType);
        writer.Write((byte)this.Color);
        writer.Write(this.LeftSiblingId);
        writer.Write(this.RightSiblingId);
        writer.Write(this.ChildId);

        writer.Write(this.ClassId.ToByteArray());

        writer.Write(this.StateBits);

        writer.Write(this.CreationTime);

        writer.Write(this.ModificationTime);

        writer.Write(this.StartSector);

        // The size is kept in 32 bits here, as on reading.
        writer.Write((uint)this.StreamSize);

        writer.Write(0);    // Padding
    }
}
