// Written from its callers: the flag bits of the shape record (MS-ODRAW OfficeArtFSP) the shape classes set by
// name: fGroup (0x1, the group shape, as CellStyle9's group case calls it), fFlipH (0x40) and fFlipV (0x80) (the xfrm
// reader CellStyleReader.ParseSheetProperties; the getters are the IsFlippedHorizontally/IsFlippedVertically of another BorderFormat2 partial).
internal partial class BorderFormat2
{
    internal void SetPrimary(bool value)
    {
        Locked = value;
    }

    internal void SetFlippedHorizontally(bool value)
    {
        Underline = value;
    }

    internal void SetFlippedVertically(bool value)
    {
        Italic = value;
    }
}
