// Rest of BorderFormat2 (src/BorderFormat2.cs), written from its callers: the shape record's (MS-ODRAW OfficeArtFSP)
// shape type, id and fOleShape flag (0x10) under the names CellStyle9 gives them through TileSetWriter.GetHeader()
// (its one SetChild call is the OLE object's case, as DrawingObject.cs's OleObject case).
internal partial class BorderFormat2
{
    internal void SetInstance(int value)
    {
        Rotation = value;
    }

    internal int GetId()
    {
        return Width;
    }

    internal void SetChild(bool value)
    {
        ShowBorder = value;
    }
}
