/*
 * Holds the glyph count and the limit values of a font's maxp table, either read from font data or
 * started from built-in defaults, and writes them back out. ReadTable and SerializeTable handle
 * the same fifteen values in the same order, a float version followed by fourteen 16-bit counts,
 * so the two must be changed together. SerializeTable rebuilds the bytes from the fields only when
 * huw() is true.
 */
using System;
using System.IO;

internal class MaxpTable : spr6151
{
    /// <summary>
    /// Both tag constants hold the same string.
    /// </summary>
    public const string TableTag = "maxp";

    public const string AlternateTableTag = "maxp";

    private float version;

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
    /// Used when a table is built from scratch: it sets version 1 and fixed limits. numGlyphs, both
    /// composite limits and both component limits keep their default of 0.
    /// </summary>
    public MaxpTable(spr4500 owner)
        : base(owner)
    {
        this.version = 1f;
        this.maxZones = 2;
        this.maxContours = 30;
        this.maxPoints = 255;
        this.maxFunctionDefs = 85;
        this.maxInstructionDefs = 0;
        this.maxSizeOfInstructions = 4207;
        this.maxTwilightPoints = 16;
        this.maxStackElements = 1614;
        this.maxStorage = 47;
    }

    /// <summary>
    /// All fields stay zero until ReadTable fills them from the source data.
    /// </summary>
    public MaxpTable(spr9645 source, uint checkSum, uint offset, uint length)
        : base(source, checkSum, offset, length)
    {
    }

    /// <summary>
    /// Version, MaxPoints, MaxContours, the two composite limits, MaxZones and MaxComponentDepth
    /// have no setter, so only ReadTable or the first constructor change them.
    /// </summary>
    public float Version
    {
        get { return this.version; }
    }

    /// <summary>
    /// The setters in this class store the value as given, without any range check.
    /// </summary>
    public ushort NumGlyphs
    {
        get { return this.numGlyphs; }
        set { this.numGlyphs = value; }
    }

    public ushort MaxPoints
    {
        get { return this.maxPoints; }
    }

    public ushort MaxContours
    {
        get { return this.maxContours; }
    }

    public ushort MaxCompositePoints
    {
        get { return this.maxCompositePoints; }
    }

    public ushort MaxCompositeContours
    {
        get { return this.maxCompositeContours; }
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

    internal override void ReadTable(TableReader reader)
    {
        reader.hvk((long)((ulong)this.huy()));
        // The version comes from hvp as a float, and each of the fourteen counts comes from hvw.
        this.version = reader.hvp();
        this.numGlyphs = reader.hvw();
        this.maxPoints = reader.hvw();
        this.maxContours = reader.hvw();
        this.maxCompositePoints = reader.hvw();
        this.maxCompositeContours = reader.hvw();
        this.maxZones = reader.hvw();
        this.maxTwilightPoints = reader.hvw();
        this.maxStorage = reader.hvw();
        this.maxFunctionDefs = reader.hvw();
        this.maxInstructionDefs = reader.hvw();
        this.maxStackElements = reader.hvw();
        this.maxSizeOfInstructions = reader.hvw();
        this.maxComponentElements = reader.hvw();
        this.maxComponentDepth = reader.hvw();
        // base.hux is called only after the last field has been read.
        base.hux(reader);
    }

    /// <summary>
    /// When huw() is false, data, checksum and length come from the base hux overload and no field
    /// is written.
    /// </summary>
    internal override void SerializeTable(out byte[] data, out uint checkSum, out uint length)
    {
        if (!this.huw())
        {
            base.hux(out data, out checkSum, out length);
            return;
        }
        // hux must be called inside both using blocks, while the writer and the memory stream are
        // still open, because it receives both to produce the output.
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (spr338 writer = new spr338(memoryStream, true))
            {
                writer.kmq(this.version);
                writer.kmo(this.numGlyphs);
                writer.kmo(this.maxPoints);
                writer.kmo(this.maxContours);
                writer.kmo(this.maxCompositePoints);
                writer.kmo(this.maxCompositeContours);
                writer.kmo(this.maxZones);
                writer.kmo(this.maxTwilightPoints);
                writer.kmo(this.maxStorage);
                writer.kmo(this.maxFunctionDefs);
                writer.kmo(this.maxInstructionDefs);
                writer.kmo(this.maxStackElements);
                writer.kmo(this.maxSizeOfInstructions);
                writer.kmo(this.maxComponentElements);
                writer.kmo(this.maxComponentDepth);
                this.hux(writer, memoryStream, out data, out checkSum, out length);
            }
        }
    }
}
