/*
 * Reads and writes one binary record for a tagged range in a fixed field order: version, flags,
 * offsets, Sdtt type, child count, title byte length, the TagProperty children, then the title.
 * The reading constructor consumes fields in the order Write emits them, so the two must change
 * together.
 */
using WelriTec.Documents.Converters.BinaryDoc.GlobalEnums;
using WelriTec.Documents.Converters.BinaryDoc.Interface;
using WelriTec.Documents.Converters.BinaryDoc.Markup;
using System.Collections;
using System.IO;

internal class StructuredTagRecord
{
    /// <summary>
    /// Written as a 16-bit value at the start of every record; the reading constructor reads it and
    /// discards it without checking.
    /// </summary>
    private const int RecordVersion = 12;

    private readonly Sdtt tagType;

    private readonly int startOffset;

    private readonly int endOffset;

    private readonly string title;

    private readonly int flags;

    private readonly ArrayList children = new ArrayList();

    internal StructuredTagRecord(Sdtt tagType, int startOffset, int endOffset, string title)
    {
        this.tagType = tagType;
        this.startOffset = startOffset;
        this.endOffset = endOffset;
        this.title = title;
    }

    internal StructuredTagRecord(BinaryReader reader)
    {
        reader.ReadInt16();
        flags = reader.ReadInt32();
        startOffset = reader.ReadInt32();
        endOffset = reader.ReadInt32();
        tagType = (Sdtt)reader.ReadInt32();
        // num is the child count and num2 the title length in bytes; children are read before the
        // title, as Write emits them.
        int num = reader.ReadInt32();
        int num2 = reader.ReadInt32();
        for (int i = 0; i < num; i++)
        {
            children.Add(new TagProperty(reader));
        }
        if (num2 > 0)
        {
            title = FormStringReader.ReadTerminatedUnicode(reader, num2);
        }
    }

    /// <summary>
    /// The flags argument is written, not the stored Flags field, so round-tripping needs the
    /// caller to pass it.
    /// </summary>
    internal void Write(BinaryWriter writer, int flags)
    {
        writer.Write((short)RecordVersion);
        writer.Write(flags);
        writer.Write(startOffset);
        writer.Write(endOffset);
        writer.Write((int)TagType);
        writer.Write(children.Count);
        BinaryWriter binaryWriter = writer;
        // Two bytes per UTF-16 char plus a two-byte terminator, so "Name" gives 4*2+2 = 10; when
        // StringHelper.ᜋ(title) is false, 0 is written and no title bytes follow.
        int val = (!StringHelper.ᜋ(title)) ? 0 : (title.Length * 2 + 2);
        binaryWriter.Write(val);
        foreach (TagProperty item in children)
        {
            item.ᜀ(writer);
        }
        if (StringHelper.ᜋ(title))
        {
            FormStringReader.WriteUnicodeBytes(title, writer);
        }
    }

    internal Sdtt TagType
    {
        get
        {
            return tagType;
        }
    }

    internal int StartOffset
    {
        get
        {
            return startOffset;
        }
    }

    internal int EndOffset
    {
        get
        {
            return endOffset;
        }
    }

    internal string Title
    {
        get
        {
            return StringHelper.ᜋ(title) ? title : "";
        }
    }

    internal ArrayList Children
    {
        get
        {
            return children;
        }
    }

    internal int Flags
    {
        get
        {
            return flags;
        }
    }
}
