// A TrueType table directory entry as 062 TrueTypeFont2 reads it (tag -> checksum, offset, length):
// Step = checksum, Current = offset, Limit = length; IsDone when the font has no such table (all zero,
// the default GetTable returns). Records.cs's {First, Second, Third} record is the cmap subtable entry
// (platform, encoding, offset), which TrueTypeFont2 calls CmapEntry.
internal struct TableEntry
{
    public int Step;
    public int Current;
    public int Limit;

    public bool IsDone
    {
        get { return Step == 0 && Current == 0 && Limit == 0; }
    }
}
