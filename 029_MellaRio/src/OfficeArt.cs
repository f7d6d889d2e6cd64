// Written from its caller (WorksheetXmlReader.ReadBounds, the picture reader): the picture's child tags as that reader
// handles them. cNvPr: the non-visual part ReadShapeElement reads; controlProps: the fill whose children are the
// blip, crop, stretch and tile (ReadBitmapProperties); embed: the blip's relation id attribute; blipFill: the
// element the blip's sub-nodes are wrapped in when kept (read back only by the same reader).
internal static class OfficeArt
{
    internal const string cNvPr = "nvPicPr";
    internal const string controlProps = "blipFill";
    internal const string embed = "embed";
    internal const string blipFill = "blipFill";
}

// The shape properties element ReadShapeProperties keeps whole (ShapePropertiesStream).
internal static class OfficeArtMacro
{
    internal const string ShapeOfficeArt = "spPr";
}
