// 024's name of the font-table serializer's byte form: TrueTypeFontParser.WriteSubset adds the rebuilt hhea/maxp tables
// (HorizontalHeaderTable, MaxpTable: ContentSerializer) as table.ToBytes(); the compiled 015 ContentSerializer calls it
// ToByteArray (WriteContent into a new big-endian stream).
internal static class ContentSerializerNames
{
    internal static byte[] ToBytes(this ContentSerializer table)
    {
        return table.ToByteArray();
    }
}
