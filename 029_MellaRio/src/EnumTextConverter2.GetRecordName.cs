// Written from its caller (ShapeXmlWriter2.WriteGeometry: the prst attribute of a drawing shape's a:prstGeom):
// the DrawingML name of a preset geometry code, the reverse of ResolveRecordType (another partial) over the same
// list; 188, "no preset", and any code outside the list have no name (null).
internal partial class EnumTextConverter2
{
    internal static string GetRecordName(FunctionCode code)
    {
        int index = (int)code - 1;
        if (index < 0 || index >= PresetShapeNames.Length)
        {
            return null;
        }
        return PresetShapeNames[index];
    }
}
