// Written from its callers (055 Regex.cs/spr_.6.cs compatibility settings): the on/off element reader, as the project's own
// ShapeXmlReader.59 ReadBoolAttribute (ECMA-376 ST_OnOff: true unless its val is 0, false or off).
internal partial class sprᵮ
{
    private bool ReadFlagElement(System.Xml.XmlReader reader)
    {
        if (reader.AttributeCount > 0)
        {
            string value = reader.GetAttribute("w:val");
            return !(value == "0") && !(value == "false") && !(value == "off");
        }
        return true;
    }
}
