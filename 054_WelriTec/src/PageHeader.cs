/*
 * Reads a fixed-layout header block from an offset given by the file's object index and writes the
 * same layout back. The block holds seven 16-bit fields, a reserved slot, four encoded strings and
 * a list of entry records. The constructor restores the stream position after reading, so the
 * caller's own reading is not disturbed. Write returns the number of bytes it emitted. Only the
 * four strings can be changed after construction, and their setters reject values over 255
 * characters.
 */
using System;
using System.IO;
using WelriTec;

internal class PageHeader
{
    private readonly bool isEnabled;
    private readonly bool isLocked;
    private readonly bool isHidden;
    private readonly Stance kind;
    private readonly int level;
    private readonly ToggleState mode;
    private string heading;
    private string subtitle;
    private string footer;
    private string caption;
    private readonly EntryList2 entries = new EntryList2();

    internal PageHeader(FileInfoBlock fileInfo, BinaryReader reader, int encoding)
    {
        // When this index value is zero, every field keeps its default and the stream is not
        // moved.
        if (fileInfo.ObjectIndex.oft.afei == 0)
        {
            return;
        }
        // The caller's position is saved before jumping to the header offset and restored at the
        // end.
        long position = reader.BaseStream.Position;
        reader.BaseStream.Position = fileInfo.ObjectIndex.oft.afeh;
        this.isEnabled = reader.ReadInt16() != 0;
        this.isLocked = reader.ReadInt16() != 0;
        this.isHidden = reader.ReadInt16() != 0;
        // This slot is read and discarded; Write puts zero here so both layouts stay aligned.
        reader.ReadInt16();
        this.kind = (Stance)reader.ReadInt16();
        this.level = reader.ReadInt16();
        this.mode = (ToggleState)reader.ReadInt16();
        // The entry count comes before the strings but is used only after them, because the entry
        // records follow the four strings in the stream.
        int num = reader.ReadInt16();
        this.heading = StringCodec.uqt(reader, encoding);
        this.subtitle = StringCodec.uqt(reader, encoding);
        this.footer = StringCodec.uqt(reader, encoding);
        this.caption = StringCodec.uqt(reader, encoding);
        for (int i = 0; i < num; i++)
        {
            this.entries.dkj(new RecordReader2(reader, encoding));
        }
        reader.BaseStream.Position = position;
    }

    internal int Write(BinaryWriter writer, int encoding)
    {
        // The starting position lets the return value be the byte count: 16 for the eight shorts,
        // plus the strings and entries.
        long position = writer.BaseStream.Position;
        writer.Write((short)(this.isEnabled ? 1 : 0));
        writer.Write((short)(this.isLocked ? 1 : 0));
        writer.Write((short)(this.isHidden ? 1 : 0));
        writer.Write((short)0);
        writer.Write((short)this.kind);
        writer.Write((short)this.level);
        writer.Write((short)this.mode);
        // This count must match the number of records the loop below writes, because the
        // constructor reads back exactly that many.
        writer.Write((short)this.entries.dkj());
        StringCodec.uqp(writer, this.heading, encoding, true);
        StringCodec.uqp(writer, this.subtitle, encoding, true);
        StringCodec.uqp(writer, this.footer, encoding, true);
        StringCodec.uqp(writer, this.caption, encoding, true);
        for (int i = 0; i < this.entries.dkj(); i++)
        {
            this.entries.dkj(i).dkn(writer, encoding);
        }
        return (int)(writer.BaseStream.Position - position);
    }

    internal bool IsEnabled2()
    {
        return this.isEnabled;
    }

    internal bool IsLocked2()
    {
        return this.isLocked;
    }

    internal bool IsHidden2()
    {
        return this.isHidden;
    }

    internal string Heading2()
    {
        return this.heading;
    }

    internal void Heading2(string value)
    {
        this.heading = ValidateLength(value);
    }

    internal string Subtitle2()
    {
        return this.subtitle;
    }

    internal void Subtitle2(string value)
    {
        this.subtitle = ValidateLength(value);
    }

    internal string Footer2()
    {
        return this.footer;
    }

    internal void Footer2(string value)
    {
        this.footer = ValidateLength(value);
    }

    internal string Caption2()
    {
        return this.caption;
    }

    internal void Caption2(string value)
    {
        this.caption = ValidateLength(value);
    }

    internal Stance Kind2()
    {
        return this.kind;
    }

    internal ToggleState Mode2()
    {
        return this.mode;
    }

    internal int Level2()
    {
        return this.level;
    }

    internal EntryList2 Entries2()
    {
        return this.entries;
    }

    /// <summary>
    /// Only the string setters call this, so strings loaded by the constructor are not checked. A
    /// 255-character value passes and a 256-character value throws.
    /// </summary>
    private static string ValidateLength(string value)
    {
        if (value.Length > 255)
        {
            throw new InvalidOperationException(BookmarkStart.b("〉㈮戰劲♴㖶へ", 6));
        }
        return value;
    }
}
