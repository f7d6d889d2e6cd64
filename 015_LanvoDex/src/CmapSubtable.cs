/// <summary>
/// Base class for cmap subtables: it stores the platform and encoding identifiers and supplies
/// do-nothing defaults, so a subtable whose format is not handled reads nothing, reports empty raw
/// data and maps every character to glyph 0.
/// </summary>
internal class CmapSubtable
{
    
    private ushort platformId;
    
    private ushort encodingId;
    
    /// <summary>
    /// Initializes a new instance of the CmapSubtable class
    /// </summary>
    public CmapSubtable()
    {
    }
    
    /// <summary>
    /// Initializes a new instance of the CmapSubtable class
    /// </summary>
    public CmapSubtable(ushort platformId, ushort encodingId)
    {
        this.platformId = platformId;
        this.encodingId = encodingId;
    }
    
    public ushort PlatformId
    {
        get
        {
            return platformId;
        }
        set
        {
            platformId = value;
        }
    }
    
    public ushort EncodingId
    {
        get
        {
            return encodingId;
        }
        set
        {
            encodingId = value;
        }
    }
    
    internal virtual void Read(BigEndianReader reader)
    {
    }
    
    /// <summary>
    /// Returns a zero-length array and length 0 unless a subclass overrides it.
    /// </summary>
    internal virtual void GetRaw(out byte[] data, out uint length)
    {
        data = new byte[0];
        length = 0;
    }
    
    internal virtual void Initialize(ushort platformId, ushort encodingId)
    {
    }
    
    /// <summary>
    /// Subclasses override this with a real lookup; 0 is the glyph index for an unmapped character.
    /// </summary>
    public virtual int GetGlyphIndex(char character)
    {
        return 0;
    }
}
