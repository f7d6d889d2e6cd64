// Written from its caller (SheetXmlWriter10.WriteSheetView.cs): the lookup of that file's hidden element/attribute names by a text
// key; it returns its text argument unchanged (hidden strings).
internal static class spr3158
{
    internal static string spr1854(string text)
    {
        return text;
    }
}
