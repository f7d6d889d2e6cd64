/*
 * Reads the maxp table's version and fourteen 16-bit counts and limits in order from FontFile's
 * current position. NumGlyphs sets HmtxTable's side bearing count, so this table must be read
 * before it.
 */
using System;

internal class MaxpTable : FontTable
{
    public const string MaxpTag = "maxp";

    public int Version;

    public ushort NumGlyphs;

    public ushort MaxPoints;

    public ushort MaxContours;

    public ushort MaxCompositePoints;

    public ushort MaxCompositeContours;

    public ushort MaxZones;

    public ushort MaxTwilightPoints;

    public ushort MaxStorage;

    public ushort MaxFunctionDefs;

    public ushort MaxInstructionDefs;

    public ushort MaxStackElements;

    public ushort MaxSizeOfInstructions;

    public ushort MaxComponentElements;

    public ushort MaxComponentDepth;

    public void Read()
    {
        try
        {
            this.Version = FontFile.ReadFixed();
            this.NumGlyphs = FontFile.ReadUInt16();
            // Every field after NumGlyphs is read whatever Version holds, because the version is
            // never checked.
            this.MaxPoints = FontFile.ReadUInt16();
            MaxContours = FontFile.ReadUInt16();
            MaxCompositePoints = FontFile.ReadUInt16();
            MaxCompositeContours = FontFile.ReadUInt16();
            this.MaxZones = FontFile.ReadUInt16();
            this.MaxTwilightPoints = FontFile.ReadUInt16();
            this.MaxStorage = FontFile.ReadUInt16();
            MaxFunctionDefs = FontFile.ReadUInt16();
            this.MaxInstructionDefs = FontFile.ReadUInt16();
            this.MaxStackElements = FontFile.ReadUInt16();
            this.MaxSizeOfInstructions = FontFile.ReadUInt16();
            this.MaxComponentElements = FontFile.ReadUInt16();
            this.MaxComponentDepth = FontFile.ReadUInt16();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
