/*
 * Reads and writes the font's maximum-profile table through big-endian streams: the constructor
 * fills the fields in file order and WriteContent emits them in the same order, so the two must
 * change together. Version 0x5000 stores only the glyph count, version 0x10000 adds thirteen
 * limits, and any other version is rejected.
 */
using System;

// TrueTypeFontParser's 'maxp' reader, named TrueTypeMaxpTable: the name MaxpTable is the OpenType face's table (015 MaxpTable.cs).
internal class TrueTypeMaxpTable : ContentSerializer
{
    internal uint Version;
    internal ushort maxComponentDepth;
    internal ushort MaxComponentElements;
    internal ushort MaxCompositeContours;
    internal ushort MaxCompositePoints;
    internal ushort MaxContours;
    internal ushort MaxFunctionDefs;
    internal ushort MaxInstructionDefs;
    internal ushort MaxPoints;
    internal ushort MaxSizeOfInstructions;
    internal ushort MaxStackElements;
    internal ushort MaxStorage;
    internal ushort MaxTwilightPoints;
    internal ushort MaxZones;
    internal ushort NumGlyphs;

    internal TrueTypeMaxpTable(BigEndianReader2 reader)
    {
        Version = reader.ReadUInt32();
        NumGlyphs = reader.ReadUInt16();
        // Version 0.5 tables, used by CFF-outline fonts, end after the glyph count, so the
        // remaining fields stay zero.
        if (Version == 0x5000u)
        {
            return;
        }
        // Checked only after the glyph count is read, so an unsupported version throws with the
        // reader already six bytes past the table start.
        if (Version != 0x10000u)
        {
            throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        }
        MaxPoints = reader.ReadUInt16();
        MaxContours = reader.ReadUInt16();
        MaxCompositePoints = reader.ReadUInt16();
        MaxCompositeContours = reader.ReadUInt16();
        MaxZones = reader.ReadUInt16();
        MaxTwilightPoints = reader.ReadUInt16();
        MaxStorage = reader.ReadUInt16();
        MaxFunctionDefs = reader.ReadUInt16();
        MaxInstructionDefs = reader.ReadUInt16();
        MaxStackElements = reader.ReadUInt16();
        MaxSizeOfInstructions = reader.ReadUInt16();
        MaxComponentElements = reader.ReadUInt16();
        maxComponentDepth = reader.ReadUInt16();
    }

    internal override void WriteContent(BigEndianWriter2 writer)
    {
        writer.WriteUInt32(Version);
        writer.WriteInt16(NumGlyphs);
        // Mirrors the constructor's early return, so a version 0.5 table is written back as six
        // bytes.
        if (Version == 0x5000u)
        {
            return;
        }
        writer.WriteInt16(MaxPoints);
        writer.WriteInt16(MaxContours);
        writer.WriteInt16(MaxCompositePoints);
        writer.WriteInt16(MaxCompositeContours);
        writer.WriteInt16(MaxZones);
        writer.WriteInt16(MaxTwilightPoints);
        writer.WriteInt16(MaxStorage);
        writer.WriteInt16(MaxFunctionDefs);
        writer.WriteInt16(MaxInstructionDefs);
        writer.WriteInt16(MaxStackElements);
        writer.WriteInt16(MaxSizeOfInstructions);
        writer.WriteInt16(MaxComponentElements);
        writer.WriteInt16(maxComponentDepth);
    }
}
