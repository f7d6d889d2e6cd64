using System;
using System.IO;

internal class MaximumProfileTable : TableBase
{
    /// <summary>
    /// Tag name of the table.
    /// </summary>
    public const string TableTag = "maxp";
	public const string MAX_PROFILE_TAG = "maxp";
    /// <summary>
    /// 1.0 for version 1.0 and 0.5 for version 0.5
    /// </summary>
    private float versionNumber;
    /// <summary>
    /// The number of glyphs in the font.
    /// </summary>
    private ushort numGlyphs;
    /// <summary>
    /// Maximum points in a non-composite glyph.
    /// </summary>
    private ushort maxPoints;
    /// <summary>
    /// Maximum contours in a non-composite glyph.
    /// </summary>
    private ushort maxContours;
    /// <summary>
    /// Maximum points in a composite glyph.
    /// </summary>
    private ushort maxCompositePoints;
    /// <summary>
    /// Maximum contours in a composite glyph.
    /// </summary>
    private ushort maxCompositeContours;
    /// <summary>
    /// 1 if instructions do not use the twilight zone (Z0); or 2 if instructions do use Z0.
    /// </summary>
    private ushort maxZones;
    /// <summary>
    /// Maximum points used in Z0.
    /// </summary>
    private ushort maxTwilightPoints;
    /// <summary>
    /// Number of Storage Area locations.
    /// </summary>
    private ushort maxStorage;
    /// <summary>
    /// Number of FDEFs, equal to the highest function number + 1.
    /// </summary>
    private ushort maxFunctionDefs;
    /// <summary>
    /// Number of IDEFs.
    /// </summary>
    private ushort maxInstructionDefs;
    /// <summary>
    /// Maximum stack depth2.
    /// </summary>
    private ushort maxStackElements;
    /// <summary>
    /// Maximum byte count for glyph instructions.
    /// </summary>
    private ushort maxSizeOfInstructions;
    /// <summary>
    /// Maximum number of components referenced at "top level" for any composite glyph.
    /// </summary>
    private ushort maxComponentElements;
    /// <summary>
    /// Maximum levels of recursion; 1 for simple components.
    /// </summary>
    private ushort maxComponentDepth;
    /// <summary>
    /// Create an empty maximum profile.
    /// </summary>
    public MaximumProfileTable(FontFile3 ttf)
        : base(ttf)
    {
        versionNumber = 1f;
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
    /// True type font maximum profile.
    /// </summary>
    public MaximumProfileTable(FontFile parser, uint fontOffset, uint fontLength, uint id)
        : base(parser,fontOffset, fontLength, id)
	{
	}
    /// <summary>
    /// 1.0 for version 1.0 and 0.5 for version 0.5.
    /// </summary>
    public float Version
    {
        get { return versionNumber; }
    }
    /// <summary>
    /// The number of glyphs in the font.
    /// </summary>        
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
    /// <summary>
    /// Maximum points in a non-composite glyph.
    /// </summary>
    public ushort MaxPoints
    {
        get
        {
            return maxPoints;
        }
    }
    /// <summary>
    /// Maximum contours in a non-composite glyph.
    /// </summary>
    public ushort MaxContours
    {
        get
        {
            return maxContours;
        }
    }
    /// <summary>
    /// Maximum points in a composite glyph.
    /// </summary>
    public ushort MaxCompositePoints
    {
        get
        {
            return maxCompositePoints;
        }
    }
    /// <summary>
    /// Maximum contours in a composite glyph.
    /// </summary>
    public ushort MaxCompositeContours
    {
        get
        {
            return maxCompositeContours;
        }
    }
    /// <summary>
    /// 1 if instructions do not use the twilight zone (Z0); or 2 if instructions do use Z0; should be set to 2 in most cases.
    /// </summary>
    public ushort MaxZones
    {
        get
        {
            return maxZones;
        }
    }
    /// <summary>
    /// Maximum points used in Z0.
    /// </summary>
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
    /// <summary>
    /// Number of Storage Area locations.
    /// </summary>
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
    /// <summary>
    /// Number of FDEFs, equal to the highest function number + 1.
    /// </summary>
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
    /// <summary>
    /// Number of IDEFs.
    /// </summary>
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
    /// <summary>
    /// Maximum stack depth2; this count includes Font Program, CVT Program and Glyph Programs.
    /// </summary>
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
    /// <summary>
    /// Maximum byte count for glyph instructions.
    /// </summary>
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
    /// <summary>
    /// Maximum number of components referenced at "top level" for any composite glyph.
    /// </summary>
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

    /// <summary>
    /// Maximum levels of recursion; 1 for simple components.
    /// </summary>
    public ushort MaxComponentDepth
    {
        get
        {
            return maxComponentDepth;
        }
    }

	internal override void Read(BinaryStream reader)
	{
		reader.Seek(Offset);
		versionNumber = reader.GetFixed();
		numGlyphs = reader.GetUint16();
		maxPoints = reader.GetUint16();
		maxContours = reader.GetUint16();
		maxCompositePoints = reader.GetUint16();
		maxCompositeContours = reader.GetUint16();
		maxZones = reader.GetUint16();
		maxTwilightPoints = reader.GetUint16();
		maxStorage = reader.GetUint16();
		maxFunctionDefs = reader.GetUint16();
		maxInstructionDefs = reader.GetUint16();
		maxStackElements = reader.GetUint16();
		maxSizeOfInstructions = reader.GetUint16();
		maxComponentElements = reader.GetUint16();
		maxComponentDepth = reader.GetUint16();

		base.init(reader);
	}

	internal override void Serialize(out byte[] data, out uint length, out uint tag)
	{
		if (ExistsInFont)
		{
			MemoryStream ms = default(MemoryStream);
			try
			{
				ms = new MemoryStream();
				BigEndianWriter w = new BigEndianWriter(ms, true);
				w.PutFixed(versionNumber);
				w.PutUint16(numGlyphs);
				w.PutUint16(maxPoints);
				w.PutUint16(maxContours);
				w.PutUint16(maxCompositePoints);
				w.PutUint16(maxCompositeContours);
				w.PutUint16(maxZones);
				w.PutUint16(maxTwilightPoints);
				w.PutUint16(maxStorage);
				w.PutUint16(maxFunctionDefs);
				w.PutUint16(maxInstructionDefs);
				w.PutUint16(maxStackElements);
				w.PutUint16(maxSizeOfInstructions);
				w.PutUint16(maxComponentElements);
				w.PutUint16(maxComponentDepth);
				this.SaveData(w, ms, out data, out length, out tag);
			}
			finally
			{
				if (ms != null)
				{
					ms.Dispose();
				}
			}
		}
		else
		{
			base.Initialise(out data, out length, out tag);
		}
	}
}
