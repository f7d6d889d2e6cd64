/*
 * Loads and saves a fixed-layout record made of a 32-bit version, a 16-bit glyph count and, for
 * one version, thirteen more 16-bit limits. The constructor reads the fields in order, and Write
 * emits them in the same order, so a record read in writes back with the same layout.
 */
using System;
using LanvoDex.Actions;
internal class MetricsRecord : RecordBase2
{
    internal ushort MaxComponentDepth;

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

    internal uint Version;

    internal MetricsRecord(BigEndianReader reader)
    {
        int stringKey = 9;
        Version = reader.ReadUInt32();
        NumGlyphs = reader.ReadUInt16();
        // Version 0x00005000 ends after the glyph count, leaving the thirteen limit fields at
        // zero.
        if (Version == 20480u)
        {
            return;
        }

        // Only 0x00005000 and 0x00010000 are accepted; any other version throws before further
        // bytes are read.
        if (Version != 65536u)
        {
            throw new NotSupportedException(PdfNamedAction.b("闂€闀凩闙ｉ暱閲撻暱闂嶉暱闅夐暱閮喤", stringKey));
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
        MaxComponentDepth = reader.ReadUInt16();
    }

    internal override void Write(ByteWriter writer)
    {
        writer.WriteUInt32(Version);
        writer.WriteUInt16(NumGlyphs);
        // Write checks only against 0x00005000, so every other version value writes all thirteen
        // limits.
        if (Version != 20480u)
        {
            writer.WriteUInt16(MaxPoints);
            writer.WriteUInt16(MaxContours);
            writer.WriteUInt16(MaxCompositePoints);
            writer.WriteUInt16(MaxCompositeContours);
            writer.WriteUInt16(MaxZones);
            writer.WriteUInt16(MaxTwilightPoints);
            writer.WriteUInt16(MaxStorage);
            writer.WriteUInt16(MaxFunctionDefs);
            writer.WriteUInt16(MaxInstructionDefs);
            writer.WriteUInt16(MaxStackElements);
            writer.WriteUInt16(MaxSizeOfInstructions);
            writer.WriteUInt16(MaxComponentElements);
            writer.WriteUInt16(MaxComponentDepth);
        }
    }
}
