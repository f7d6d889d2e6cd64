/*
 * Holds a font's fixed-size maximum-profile table. The table is a 16.16 Fixed version followed by
 * fourteen 16-bit counts, 32 bytes in all. A table built from a directory starts with built-in
 * defaults. A table built from a writer's checksum, offset and length gets its values when
 * ReadFields seeks to that offset. SerializeTable writes the fields back in the same order
 * ReadFields reads them, but only when the base reports the table as modified; otherwise it passes
 * the original bytes through.
 */
using System;
using System.IO;

internal class MaxProfileTable : TableBase
{
    public const string TableTag = "maxp";
    public const string TableName = "maxp";
    /// <summary>
    /// Only the directory constructor and ReadFields assign this, because the Version property has
    /// no setter.
    /// </summary>
    private float version;
    /// <summary>
    /// The directory constructor leaves this at 0, so a new table reports zero glyphs until
    /// NumGlyphs is set.
    /// </summary>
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

    public MaxProfileTable(TableDirectory2 directory) : base(directory)
    {
        // Only some fields get defaults here. numGlyphs, maxCompositePoints, maxCompositeContours,
        // maxComponentElements and maxComponentDepth stay 0. Fields without setters, such as
        // maxPoints, maxContours and maxZones, can change afterwards only through ReadFields.
        this.version = 1f;
        this.maxZones = 2;
        this.maxContours = 30;
        this.maxPoints = 0xff;
        this.maxFunctionDefs = 0x55;
        this.maxInstructionDefs = 0;
        this.maxSizeOfInstructions = 0x106f;
        this.maxTwilightPoints = 0x10;
        this.maxStackElements = 0x64e;
        this.maxStorage = 0x2f;
    }

    /// <summary>
    /// Every field, version included, stays at zero here and only gets a value when ReadFields runs
    /// against the offset passed to the base.
    /// </summary>
    public MaxProfileTable(ContentWriter2 writer, uint checksum, uint offset, uint length) : base(writer, checksum, offset, length)
    {
    }

    public float Version
    {
        get
        {
            return this.version;
        }
    }

    public ushort NumGlyphs
    {
        get
        {
            return this.numGlyphs;
        }
        set
        {
            this.numGlyphs = value;
        }
    }

    public ushort MaxPoints
    {
        get
        {
            return this.maxPoints;
        }
    }

    public ushort MaxContours
    {
        get
        {
            return this.maxContours;
        }
    }

    public ushort MaxCompositePoints
    {
        get
        {
            return this.maxCompositePoints;
        }
    }

    public ushort MaxCompositeContours
    {
        get
        {
            return this.maxCompositeContours;
        }
    }

    public ushort MaxZones
    {
        get
        {
            return this.maxZones;
        }
    }

    public ushort MaxTwilightPoints
    {
        get
        {
            return this.maxTwilightPoints;
        }
        set
        {
            this.maxTwilightPoints = value;
        }
    }

    public ushort MaxStorage
    {
        get
        {
            return this.maxStorage;
        }
        set
        {
            this.maxStorage = value;
        }
    }

    public ushort MaxFunctionDefs
    {
        get
        {
            return this.maxFunctionDefs;
        }
        set
        {
            this.maxFunctionDefs = value;
        }
    }

    public ushort MaxInstructionDefs
    {
        get
        {
            return this.maxInstructionDefs;
        }
        set
        {
            this.maxInstructionDefs = value;
        }
    }

    public ushort MaxStackElements
    {
        get
        {
            return this.maxStackElements;
        }
        set
        {
            this.maxStackElements = value;
        }
    }

    public ushort MaxSizeOfInstructions
    {
        get
        {
            return this.maxSizeOfInstructions;
        }
        set
        {
            this.maxSizeOfInstructions = value;
        }
    }

    public ushort MaxComponentElements
    {
        get
        {
            return this.maxComponentElements;
        }
        set
        {
            this.maxComponentElements = value;
        }
    }

    public ushort MaxComponentDepth
    {
        get
        {
            return this.maxComponentDepth;
        }
    }

    internal override void ReadFields(ContentReader2 reader)
    {
        // Seeking to the table's own offset first keeps the reads independent of where the reader
        // was left. Each read after it takes the next bytes in turn, so swapping any two reads
        // would swap their values.
        reader.Seek((long) this.GetOffset());
        this.version = reader.ReadFixed();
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
        // The base is called only after the last field, with the reader just past the table's 32
        // bytes.
        base.OnFieldsRead(reader);
    }

    internal override void SerializeTable(out byte[] data, out uint length, out uint checksum)
    {
        // When the base reports no modification, the original data, length and checksum are passed
        // through instead of being rebuilt from these fields.
        if (this.IsModified())
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The write order mirrors ReadFields exactly, so a table that is read and then
                // rewritten without field changes keeps the same 32-byte layout.
                BinaryTableWriter writer = new BinaryTableWriter(stream, true);
                writer.WriteFixed(this.version);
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
                // The output array, length and checksum are produced while the stream is still
                // open, before the using block disposes it.
                this.CompleteTable(writer, stream, out data, out length, out checksum);
            }
        }
        else
        {
            base.GetOriginalData(out data, out length, out checksum);
        }
    }
}
