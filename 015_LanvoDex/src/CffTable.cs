/// <summary>
/// Represents the cff table: once loaded, it exposes a ContentSource2 positioned at the table's
/// offset instead of parsing the table's contents.
/// </summary>
internal class CffTable : FontTable
{
    
    public const string Tag = "cff";
    
    public const string FormatTag = "cff";
    
    private ContentSource2 cffFont;
    
    public CffTable(LinkedNode font, uint checksum, uint offset, uint length) : 
            base(font, checksum, offset, length)
    {
    }
    
    public ContentSource2 CffFont
    {
        get
        {
            // Loading is lazy: the first access runs ReadContent through EnsureLoaded, and cffFont
            // stays null until then.
            this.EnsureLoaded();
            return cffFont;
        }
    }
    
    internal override void ReadTable(BigEndianReader reader)
    {
        base.ReadTable(reader);
    }
    
    protected override void ReadContent(BigEndianReader reader)
    {
        base.ReadContent(reader);
        reader.Seek(((Offset)));
        // The source comes from the owning font's value, and its Position is then set to the table
        // offset so that readers start at the table's first byte.
        cffFont = ((ContentSource2)(Font.Value.abju().__n4e07408562bedb8b60ce05c1()));
        cffFont.Position = ((Offset));
    }
}
