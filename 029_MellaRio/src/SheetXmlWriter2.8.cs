/*
 * Writes small XML elements that each carry a single attribute, and chooses the text to emit for
 * cell coordinates and attribute sets. The three writer helpers build the element name by joining
 * an optional prefix, a fixed decoded string and the given name, then close the element at once.
 * The two text helpers prefer an explicit label, and otherwise convert a number through
 * CellTokenMapper. The font helpers rank a format by its script position and compare two formats
 * while tolerating nulls.
 */
using System;
using System.Data.Odbc;
using System.Xml;
using System.Web;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using System.Windows;
using System.Windows.Forms;
using System.Data.SqlClient;
internal partial class SheetXmlWriter2
{
    private static void WriteAttributeElement(XmlTextWriter writer, string name, string value)
    {
        int num = 6;
        // Passing a null namespace writes the element without declaring a namespace URI for it.
        writer.WriteStartElement(RecordTableEnumerator.b(97801487, num) + name, (string)null);
        writer.WriteAttributeString(RecordTableEnumerator.b(97801493, num), value);
        writer.WriteEndElement();
    }
    private static void WriteQualifiedElement(XmlTextWriter writer, string prefix, string name, string value)
    {
        int num = 18;
        writer.WriteStartElement(prefix + RecordTableEnumerator.b(97801593, num) + name, (string)null);
        writer.WriteAttributeString(RecordTableEnumerator.b(97801556, num), value);
        writer.WriteEndElement();
    }
    private static void WriteElementWithAttribute(XmlTextWriter writer, string prefix, string name, string attributeName, string attributeValue)
    {
        int num = 13;
        writer.WriteStartElement(prefix + RecordTableEnumerator.b(97801558, num) + name, (string)null);
        writer.WriteAttributeString(attributeName, attributeValue);
        writer.WriteEndElement();
    }
    private string GetCellValueText(Coordinate2 coordinate)
    {
        int num = 17;
        // A zero value with no label gives a fixed string instead of the numeric conversion.
        if (coordinate.Seconds() == 0 && coordinate.Label() == null)
            return RecordTableEnumerator.b(97801564, num);
        // A label, when present, always wins over the numeric value, even when that value is
        // non-zero.
        if (coordinate.Label() != null)
            return coordinate.Label();
        return CellTokenMapper.ToRecordLabel(coordinate.Seconds());
    }
    private string GetStringValue(AttributeSet attributes)
    {
        int num = 18;
        if (attributes.IsDefault)
            return RecordTableEnumerator.b(97801578, num);
        if (attributes.Name != null)
            return attributes.Name;
        return CellTokenMapper.ToRecordLabel(attributes.Index);
    }
    private static int GetPriorityOrder(FontFormat font)
    {
        if (font.IsSubscript())
            return 30000;
        // Superscript ranks at -25000, below plain text at 0 and subscript at 30000.
        if (font.IsSuperscript())
            return -25000;
        return 0;
    }
    private static bool AreEquivalentValues(FontFormat first, FontFormat second)
    {
        if (first == null)
            return second == null;
        if (second == null)
            return true;
        return first.IsFormatEqual(second);
    }
}
