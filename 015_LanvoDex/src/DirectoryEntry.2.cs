/*
 * Holds one 128-byte directory record and converts it to and from binary. The reader constructor
 * parses the fields in a fixed order and Write emits the same order, so the two must change
 * together. The other constructors build in-memory entries and start from the parameterless one,
 * which marks an entry Invalid and Black and gives it NoValue timestamps. The reader constructor
 * does not chain to it, so any field it skips stays at its zero default.
 */
using LanvoDex.General.Paper.Base.FileSystem;
using System;
using System.IO;
using System.Text;

internal class DirectoryEntry
{
    /// <summary>
    /// Sum of every field Write emits: 64 name bytes, a 2-byte length, 2 bytes of type and color,
    /// 12 bytes of times, a 16-byte id, a 4-byte checksum, an 8-byte Length, then the 20-byte
    /// trailer.
    /// </summary>
    internal const int RecordSize = 128;

    internal const uint NoValue = 0xffffffff;

    private const int NameBufferSize = 64;
    private const int GuidSize = 16;
    /// <summary>
    /// Offset (8), Attributes (4), Size (4) and a 4-byte zero. They are read only when
    /// SupportUtil.CanRead passes for this size, and otherwise stay zero.
    /// </summary>
    private const int TrailerSize = 20;

    internal uint CreatedTime;
    internal Guid Id;
    internal long Length;
    internal DirEntryColor Color;
    internal DirEntryType Kind;
    internal bool IsDirectory;
    internal uint ModifiedTime;
    internal long Offset;
    internal string Name;
    internal uint AccessedTime;
    internal uint Attributes;
    internal long Size;
    internal uint Checksum;

    internal DirectoryEntry()
    {
        Kind = DirEntryType.Invalid;
        Color = DirEntryColor.Black;
        ModifiedTime = NoValue; AccessedTime = NoValue; CreatedTime = NoValue;
        Id = Guid.Empty;
    }

    internal DirectoryEntry(string name, bool isDir, Guid guid) :
        this()
    {
        Name = name;
        Kind = isDir ? DirEntryType.Storage : DirEntryType.Stream;
        Id = guid;
        Attributes = isDir ? NoValue : 0;
    }

    internal DirectoryEntry(string name, DirEntryType type, long startSecId) :
        this()
    {
        Name = name;
        Kind = type;
        // The start value is kept in Size, which Write emits as its low 32 bits only.
        Size = startSecId;
        Attributes = NoValue;
    }

    internal DirectoryEntry(BinaryReader reader)
    {
        byte[] array; int length;
        // Record start, used to jump to the end of the 128 bytes when the type byte is zero.
        int begin_dirent = (int)reader.BaseStream.Position;
        array = reader.ReadBytes(NameBufferSize);

        // A short read leaves every field, including the timestamps, at zero rather than NoValue.
        if (array.Length < NameBufferSize)
            return;

        length = reader.ReadUInt16();
        if (length > NameBufferSize)
        {
            return;
        }

        if (length > 0)
        {
            if (length > array.Length)
            {
                throw new InvalidOperationException(
                    "Invalid directory entry name length.");
            }

            // The stored length counts a 2-byte terminator, which is dropped here: a length of 6
            // decodes 4 bytes, which is two UTF-16 characters.
            Name = Encoding.Unicode.GetString(
                array, 0, length - 2);
        }
        else
        {
            Name = null;
        }

        Kind = (DirEntryType)reader.ReadByte();
        if ((int)Kind == 0)
        {
            // Skips the rest of an unused record so that the next read starts on a 128-byte
            // boundary.
            reader.BaseStream.Position =
                begin_dirent + RecordSize;

            return;
        }

        Color = (DirEntryColor)reader.ReadByte();
        ModifiedTime = reader.ReadUInt32();
        AccessedTime = reader.ReadUInt32();
        CreatedTime = reader.ReadUInt32();
        Id = new Guid(reader.ReadBytes(GuidSize));
        Checksum = reader.ReadUInt32();
        Length = reader.ReadInt64();

        if (SupportUtil.CanRead(reader, TrailerSize))
        {
            Offset = reader.ReadInt64();
            Attributes = reader.ReadUInt32();
            // Read as 32 bits, which matches the (uint) cast in Write.
            Size = reader.ReadUInt32();
            reader.ReadInt32();
        }
    }

    internal void Write(BinaryWriter writer)
    {
        byte[] data = new byte[NameBufferSize];
        int name_len;

        if (SupportUtil.HasContent(Name))
        {
            byte[] array =
                Encoding.Unicode.GetBytes(Name);

            // 62 bytes is 31 UTF-16 characters, which leaves room in the 64-byte buffer for the
            // terminator that name_len counts.
            if (array.Length > 62)
            {
                throw new InvalidOperationException(
                    string.Format(
                        "Directory entry name '{0}' is too long.",
                        Name));
            }

            Array.Copy(array, 0, data, 0, array.Length);
            name_len = array.Length + 2;
        }
        else
        {
            name_len = 0;
        }

        // The whole 64-byte buffer is written even for a short or empty name, with the unused
        // bytes left zero.
        writer.Write(data);
        writer.Write((ushort)name_len);
        writer.Write((byte)Kind);
        writer.Write((byte)Color);
        writer.Write(ModifiedTime);
        writer.Write(AccessedTime);
        writer.Write(CreatedTime);
        writer.Write(Id.ToByteArray());
        writer.Write(Checksum);
        writer.Write(Length);
        writer.Write(Offset);
        writer.Write(Attributes);
        writer.Write((uint)Size);
        // An Int32 zero fills the last 4 trailer bytes, so the record totals RecordSize.
        writer.Write(0);
    }
}
