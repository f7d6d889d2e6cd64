/*
 * Maps the font's 'maxp' table (glyph count plus limits on points, contours, zones, storage,
 * function and instruction definitions, stack depth, instruction size and components) to fields. A
 * table built from scratch gets its values from the first constructor. A table found in a font
 * file gets them from ReadTable, which seeks to the table's offset and reads the fields in a fixed
 * order. ReadRawTable does the reverse: for a source-only table it writes the fields back in that
 * same order and lets WriteTable produce the bytes, size and checksum. Otherwise it hands the
 * stored raw bytes on through the base class.
 */
using System;
using System.IO;

/// <summary>
/// Represents the maximum profile table of a true type font.
/// </summary>
/// <remarks>
/// See http://developer.apple.com/fonts/ttrefman/RM06/Chap6maxp.html for more details.
/// </remarks>
internal partial class MaxpTable : FontTable
{
    /// <summary>
    /// Both constants hold the same four-character tag.
    /// </summary>
    public const string tag = "maxp";
    public const string LookupTag = "maxp";
    private float versionNumber;
    private ushort numGlyphs;
    private ushort maxPoints;
    private ushort maxContours;
    private ushort maxCompositePoints;
    private ushort maxCompositeContours;
    private ushort maxZones;
    private ushort maxTwilightPoints;
    private ushort maxStorage;
    private ushort maxFunctionDefs;
    private ushort maxInstructionDefs;
    private ushort maxStackElements;
    private ushort maxSizeOfInstructions;
    private ushort maxComponentElements;
    private ushort maxComponentDepth;

    /// <summary>
    /// Seeds the version and most limits with fixed defaults. numGlyphs, maxCompositePoints,
    /// maxCompositeContours, maxComponentElements and maxComponentDepth are left at zero here.
    /// </summary>
    public MaxpTable(ActionCollection2 font) : base(font)
    {
        versionNumber = 1.0f;
        maxZones = 2;
        maxContours = 30;
        maxPoints = 255;
        maxFunctionDefs = 85;
        maxInstructionDefs = 0;
        maxSizeOfInstructions = 4207;
        maxTwilightPoints = 16;
        maxStackElements = 1614;
        maxStorage = 47;
    }

    /// <summary>
    /// Every field stays at its default until ReadTable runs against the file this entry describes.
    /// </summary>
    public MaxpTable(LinkedNode tableDirEntry, uint offsetInFile, uint sizeInFile, uint checksum) :
        base(tableDirEntry, offsetInFile, sizeInFile, checksum)
    {}

    public float Version
    {
        get
        {
            return versionNumber;
        }
    }

    /// <summary>
    /// Whatever is set here is the glyph count that ReadRawTable writes when it rebuilds the table
    /// from its fields.
    /// </summary>
    public ushort NumGlyphs
    {
        set
        {
            numGlyphs = value;
        }
        get
        {
            return numGlyphs;
        }
    }

    /// <summary>
    /// MaxPoints, MaxContours, the composite limits, MaxZones and MaxComponentDepth have no setter.
    /// Their values can only come from the first constructor or from ReadTable.
    /// </summary>
    public ushort MaxPoints
    {
        get
        {
            return maxPoints;
        }
    }

    public ushort MaxContours
    {
        get
        {
            return maxContours;
        }
    }

    public ushort MaxCompositePoints
    {
        get
        {
            return maxCompositePoints;
        }
    }

    public ushort MaxCompositeContours
    {
        get
        {
            return maxCompositeContours;
        }
    }

    public ushort MaxZones
    {
        get { return this.maxZones; }
    }

    public ushort MaxTwilightPoints
    {
        get { return this.maxTwilightPoints; }
        set { this.maxTwilightPoints = value; }
    }

    public ushort MaxStorage
    {
        get { return this.maxStorage; }
        set { this.maxStorage = value; }
    }

    public ushort MaxFunctionDefs
    {
        get { return this.maxFunctionDefs; }
        set { this.maxFunctionDefs = value; }
    }

    public ushort MaxInstructionDefs
    {
        get { return this.maxInstructionDefs; }
        set { this.maxInstructionDefs = value; }
    }

    public ushort MaxStackElements
    {
        get { return this.maxStackElements; }
        set { this.maxStackElements = value; }
    }

    public ushort MaxSizeOfInstructions
    {
        get { return this.maxSizeOfInstructions; }
        set { this.maxSizeOfInstructions = value; }
    }

    public ushort MaxComponentElements
    {
        get { return this.maxComponentElements; }
        set { this.maxComponentElements = value; }
    }

    public ushort MaxComponentDepth
    {
        get { return this.maxComponentDepth; }
    }

    internal override void ReadTable(BigEndianReader reader)
    {
        // Reads a fixed-point version and then fourteen unsigned 16-bit values. Reordering these
        // reads shifts every later field by one slot.
        reader.Seek(this.Offset);
        this.versionNumber = reader.ReadFixed();
        this.numGlyphs = reader.ReadUInt16();
        this.maxPoints = reader.ReadUInt16();
        this.maxContours = reader.ReadUInt16();
        this.maxCompositePoints = reader.ReadUInt16();
        this.maxCompositeContours = reader.ReadUInt16();
        this.maxZones = reader.ReadUInt16();
        this.maxTwilightPoints = reader.ReadUInt16();
        this.maxStorage = reader.ReadUInt16();
        this.maxFunctionDefs = reader.ReadUInt16();
        this.maxInstructionDefs = reader.ReadUInt16();
        this.maxStackElements = reader.ReadUInt16();
        this.maxSizeOfInstructions = reader.ReadUInt16();
        this.maxComponentElements = reader.ReadUInt16();
        this.maxComponentDepth = reader.ReadUInt16();
        // The base read runs only after every field has been filled.
        base.ReadTable(reader);
    }

    internal override void ReadRawTable(out byte[] data, out uint sizeInFile, out uint checksum)
    {
        // When this holds, the bytes are rebuilt from the current field values, so setter changes
        // are reflected. Otherwise the base class supplies the data.
        if (this.SourceOnly)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BigEndianWriter3 writer = new BigEndianWriter3(stream, true);
                // The write order mirrors ReadTable field for field. A table written here and read
                // back lands each value in the same field.
                writer.WriteSingle(this.versionNumber);
                writer.WriteUInt16(this.numGlyphs);
                writer.WriteUInt16(this.maxPoints);
                writer.WriteUInt16(this.maxContours);
                writer.WriteUInt16(this.maxCompositePoints);
                writer.WriteUInt16(this.maxCompositeContours);
                writer.WriteUInt16(this.maxZones);
                writer.WriteUInt16(this.maxTwilightPoints);
                writer.WriteUInt16(this.maxStorage);
                writer.WriteUInt16(this.maxFunctionDefs);
                writer.WriteUInt16(this.maxInstructionDefs);
                writer.WriteUInt16(this.maxStackElements);
                writer.WriteUInt16(this.maxSizeOfInstructions);
                writer.WriteUInt16(this.maxComponentElements);
                writer.WriteUInt16(this.maxComponentDepth);
                // Turns what was written to the stream into the output data, length and checksum.
                WriteTable(writer, stream, out data, out sizeInFile, out checksum);
            }
        }
        else
        {
            base.ReadRawTable(out data, out sizeInFile, out checksum);
        }
    }
}
