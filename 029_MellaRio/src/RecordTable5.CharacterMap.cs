// Written from its callers: XlsWorkbookLoader.ReadIndexTable walks the segments of the font's
// format 4 character map (ISO/IEC 14496-22 cmap: segCountX2, endCode[], startCode[]) as RecordTable5 read them.
internal partial class RecordTable5
{
    internal int SegmentCountX2
    {
        get { return slotCount; }
    }

    internal int[] StartCodes
    {
        get { return currentKeys; }
    }

    internal int[] EndCodes
    {
        get { return firstKeys; }
    }
}
