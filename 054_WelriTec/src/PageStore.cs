/*
 * Keeps an ordered list of byte arrays, usually UTF-16 text, and reads or writes them as one
 * block: a six-byte header holding the entry count, then each entry as an Int16 character count,
 * its bytes and a two-byte trailer.
 */
#pragma warning disable

internal class PageStore
{
    private readonly System.Collections.ArrayList entries = new System.Collections.ArrayList();
    /// <summary>
    /// Written as the third header field, which ReadEntries skips without checking.
    /// </summary>
    private const int ExtraDataSize = 2;

    internal int EntryCount
    {
        get
        {
            return this.entries.Count;
        }
    }

    internal byte[] GetEntryBytes(int index)
    {
        return (byte[]) this.entries[index];
    }

    internal string GetEntryText(int index)
    {
        return System.Text.Encoding.Unicode.GetString(this.GetEntryBytes(index));
    }

    internal void AddText(string text)
    {
        this.AddBytes(System.Text.Encoding.Unicode.GetBytes(text));
    }

    internal void AddBytes(byte[] data)
    {
        this.entries.Add(data);
    }

    /// <summary>
    /// Length serves only as a zero check: zero leaves the stream position and the list untouched;
    /// otherwise entries are appended to any already held.
    /// </summary>
    internal void ReadEntries(System.IO.BinaryReader reader, int position, int length)
    {
        if (length == 0)
        {
            return;
        }
        reader.BaseStream.Position = (long) position;
        reader.ReadUInt16();
        int count = reader.ReadInt16();
        reader.ReadUInt16();
        for (int i = 0; i < count; i++)
        {
            int charCount = reader.ReadInt16();
            // Two bytes per UTF-16 code unit.
            byte[] data = reader.ReadBytes(charCount * 2);
            reader.ReadUInt16();
            this.entries.Add(data);
        }
    }

    internal int WriteEntries(System.IO.BinaryWriter writer)
    {
        int count = this.entries.Count;
        // An empty store writes nothing and returns 0.
        if (count == 0)
        {
            return 0;
        }
        long start = writer.BaseStream.Position;
        writer.Write((ushort) 65535);
        writer.Write((short) count);
        writer.Write((short) ExtraDataSize);
        for (int i = 0; i < count; i++)
        {
            byte[] data = (byte[]) this.entries[i];
            int charCount = data.Length / 2;
            writer.Write((short) charCount);
            writer.Write(data);
            writer.Write((short) 1);
        }
        // Example: one two-character entry gives 6 header bytes plus 2+4+2, so 14 is returned.
        return (int) (writer.BaseStream.Position - start);
    }
}
