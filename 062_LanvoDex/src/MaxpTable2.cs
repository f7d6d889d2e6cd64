/*
 * Holds the fields of a TrueType maxp table, either built with defaults for a new font or loaded
 * from a stored table. The font constructor sets version 1 and a set of limits, and leaves the
 * glyph count and the composite limits at zero until they are set or read. The link constructor
 * leaves every field at zero until Read2 runs. Read2 and GetTableData share one field order, so a
 * table that is read and then rewritten keeps its layout.
 */
using System;
using System.IO;

internal class MaxpTable2 : FontTable3
{
    /// <summary>
    /// Both constants hold the same tag text.
    /// </summary>
    public const string MaxpTag = "maxp";
    public const string MaxpTagCopy = "maxp";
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
    /// Fields not assigned here start at zero. MaxCompositePoints, MaxCompositeContours and
    /// MaxComponentDepth have no setters, so a table built this way writes them as zero unless
    /// Read2 runs.
    /// </summary>
    public MaxpTable2(TrueTypeFont font) : base(font)
    {
        version = 1f;
        maxZones = 2;
        maxContours = 30;
        maxPoints = 255;
        maxFunctionDefs = 85;
        maxInstructionDefs = 0;
        maxSizeOfInstructions = 0x106F;
        maxTwilightPoints = 16;
        maxStackElements = 0x064E;
        maxStorage = 47;
    }

    /// <summary>
    /// Used for a table found in an existing font, where values come from Read2 rather than from
    /// defaults.
    /// </summary>
    public MaxpTable2(ChainLink link, uint checksum, uint offset, uint length) : base(link, checksum, offset, length)
    {
    }

    public float Version
    {
        get
        {
            return version;
        }
    }

    public ushort NumGlyphs
    {
        get
        {
            return numGlyphs;
        }

        set
        {
            numGlyphs = value;
        }
    }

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
        get
        {
            return maxZones;
        }
    }

    public ushort MaxTwilightPoints
    {
        get
        {
            return maxTwilightPoints;
        }

        set
        {
            maxTwilightPoints = value;
        }
    }

    public ushort MaxStorage
    {
        get
        {
            return maxStorage;
        }

        set
        {
            maxStorage = value;
        }
    }

    public ushort MaxFunctionDefs
    {
        get
        {
            return maxFunctionDefs;
        }

        set
        {
            maxFunctionDefs = value;
        }
    }

    public ushort MaxInstructionDefs
    {
        get
        {
            return maxInstructionDefs;
        }

        set
        {
            maxInstructionDefs = value;
        }
    }

    public ushort MaxStackElements
    {
        get
        {
            return maxStackElements;
        }

        set
        {
            maxStackElements = value;
        }
    }

    public ushort MaxSizeOfInstructions
    {
        get
        {
            return maxSizeOfInstructions;
        }

        set
        {
            maxSizeOfInstructions = value;
        }
    }

    public ushort MaxComponentElements
    {
        get
        {
            return maxComponentElements;
        }

        set
        {
            maxComponentElements = value;
        }
    }

    public ushort MaxComponentDepth
    {
        get
        {
            return maxComponentDepth;
        }
    }

    /// <summary>
    /// Reads a fixed-point version and then fourteen unsigned 16-bit values, 32 bytes in all,
    /// matching the version 1.0 maxp layout. The base Read2 runs only after every field is filled.
    /// </summary>
    internal override void Read2(BigEndianReader reader)
    {
        reader.Seek(Length);
        version = reader.ReadFixed();
        numGlyphs = reader.ReadUInt16();
        maxPoints = reader.ReadUInt16();
        maxContours = reader.ReadUInt16();
        maxCompositePoints = reader.ReadUInt16();
        maxCompositeContours = reader.ReadUInt16();
        maxZones = reader.ReadUInt16();
        maxTwilightPoints = reader.ReadUInt16();
        maxStorage = reader.ReadUInt16();
        maxFunctionDefs = reader.ReadUInt16();
        maxInstructionDefs = reader.ReadUInt16();
        maxStackElements = reader.ReadUInt16();
        maxSizeOfInstructions = reader.ReadUInt16();
        maxComponentElements = reader.ReadUInt16();
        maxComponentDepth = reader.ReadUInt16();
        base.Read2(reader);
    }

    /// <summary>
    /// When IsComplete is set, the table is serialized again from the fields in exactly Read2's
    /// order, and WriteTable fills data, checksum and length from the stream. Otherwise the base
    /// class supplies them.
    /// </summary>
    internal override void GetTableData(out byte[] data, out uint checksum, out uint length)
    {
        if (IsComplete)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BigEndianWriter2 writer = new BigEndianWriter2(stream, true))
                {
                    // Changing this order or a field's width would make the output disagree with
                    // what Read2 expects to read back.
                    writer.WriteFixed(version);
                    writer.WriteUInt16(numGlyphs);
                    writer.WriteUInt16(maxPoints);
                    writer.WriteUInt16(maxContours);
                    writer.WriteUInt16(maxCompositePoints);
                    writer.WriteUInt16(maxCompositeContours);
                    writer.WriteUInt16(maxZones);
                    writer.WriteUInt16(maxTwilightPoints);
                    writer.WriteUInt16(maxStorage);
                    writer.WriteUInt16(maxFunctionDefs);
                    writer.WriteUInt16(maxInstructionDefs);
                    writer.WriteUInt16(maxStackElements);
                    writer.WriteUInt16(maxSizeOfInstructions);
                    writer.WriteUInt16(maxComponentElements);
                    writer.WriteUInt16(maxComponentDepth);
                    // WriteTable runs inside both using blocks, so the stream is still open when
                    // the table bytes are taken from it.
                    WriteTable(writer, stream, out data, out checksum, out length);
                }
            }
            return;
        }
        base.GetTableData(out data, out checksum, out length);
    }
}
