/*
 * Reads and writes a record made of a header and a 16-byte primary id, then an optional 16-byte
 * secondary id, a 16-bit version and a content block. The header's instance value drives the
 * behaviour. It decides whether the tag is valid and how many extra bytes are added to the stored
 * length. Writing rebuilds the header from the default tags and reserves its place. After the
 * content is written, it seeks back to patch in the length, so the stream must be seekable.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;

internal partial class TableDirectory : RecordBase2
{
    public short Version
    {
        get { return version; }
        set { version = value; }
    }

    public TableDirectory()
    {
        SetHeader(new ByteBuffer6());
    }

    /// <summary>
    /// The four values added here are the instance values that HasValidTag and GetAlignmentSize
    /// test.
    /// </summary>
    public static KeyCollection2 CreateDefaultTags()
    {
        KeyCollection2 tags = new KeyCollection2();
        tags.SetAltShort((short)0);
        tags.AddShort(1130);
        tags.AddShort(1131);
        tags.AddShort(1762);
        tags.AddShort(1763);
        tags.SetInt(61469);
        return tags;
    }

    public virtual KeyCollection2 GetDefaultTags()
    {
        return CreateDefaultTags();
    }

    /// <summary>
    /// Fields are read in stream order; the content size comes from the header just read.
    /// </summary>
    protected override void ReadFields(BinaryReader reader)
    {
        BeginRead(reader);
        GetHeader().ReadFrom(reader);
        SetPrimaryId(reader.ReadBytes(16));
        if (HasSecondaryId())
            SetSecondaryId(reader.ReadBytes(16));
        Version = BinaryHelper.ReadInt16(reader);
        SetContent(reader.ReadBytes((int)GetHeader().GetLength()));
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        KeyCollection2 tags;
        long headerPosition;
        long contentStart;
        long contentEnd;

        tags = GetDefaultTags();
        // GetChecksum reads the current header, so it must run before SetHeader replaces that
        // header.
        tags.SetShort(GetChecksum());
        SetHeader(tags.BuildKey());
        headerPosition = writer.BaseStream.Position;
        GetHeader().WriteTo(writer);

        if (GetPrimaryId() != null)
            writer.Write(GetPrimaryId());
        if (GetSecondaryId() != null)
            writer.Write(GetSecondaryId());

        // Written as two bytes, matching the ReadInt16 used on read.
        BinaryHelper.WriteUInt16(writer, Version);
        contentStart = writer.BaseStream.Position;
        writer.Write(GetContent());
        contentEnd = writer.BaseStream.Position;

        writer.BaseStream.Position = headerPosition;
        // Stored length is content bytes plus the alignment size, e.g. 100 content bytes under
        // instance 1130 give 117.
        GetHeader().SetLength(contentEnd - contentStart + GetAlignmentSize());
        GetHeader().WriteTo(writer);
        writer.BaseStream.Position = contentEnd;
    }

    /// <summary>
    /// Only instances 1131 and 1763 count as valid; 1130, 1762 and any other value fail.
    /// </summary>
    protected override bool HasValidTag()
    {
        if (GetHeader().GetInstance() != 1131)
            return GetHeader().GetInstance() == 1763;
        return true;
    }

    /// <summary>
    /// Returns 17 for 1130 and 1762 and 33 for every other instance, including 1131 and 1763.
    /// </summary>
    protected virtual int GetAlignmentSize()
    {
        if (GetHeader().GetInstance() == 1130)
            return 17;
        if (GetHeader().GetInstance() == 1762)
            return 17;
        return 33;
    }

    protected virtual short GetChecksum()
    {
        return GetHeader().GetInstance();
    }

    protected override void ValidateTags(BinaryReader reader)
    {
        // Throws when the stream does not begin with the default tags.
        if (!KeyCollection2.MatchesStream(CreateDefaultTags(), reader))
            throw new Exception(PdfNamedAction.GetString("6026402144590", 0));
    }
}
