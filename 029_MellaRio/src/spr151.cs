// Written from its caller (SheetXmlWriter9.cs): the holder of that file's hidden element/attribute names. All of
// them stand there under the one name aqgz, so none can be told apart: "" (hidden strings).
internal static class spr151
{
    internal static readonly string aqgz = "";
}
