/*
 * Writes the workbook's custom document properties as an XML document. WriteDocument opens the
 * root element with its namespace declarations, filters the property collection, and passes each
 * kept property to WriteProperty along with a running index. WriteProperty writes one property
 * element, and the property's value kind picks the name and text of its child element.
 */
using System;

using System.Globalization;

using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetWriter

{

    private Workbook2 m_workbook;

    private PackageWriter5 m_rangeSerializer;

    internal WorksheetWriter(PackageWriter5 serializer)

    {

        m_workbook = serializer.Workbook;

        m_rangeSerializer = serializer;

    }

    internal void WriteDocument(XmlTextWriter xmlWriter)

    {

        // Numbering starts at 2 and advances only for properties that are written, so if the first
        // of three properties is skipped, the other two get 2 and 3.
        int index = 2;

        XmlTextWriter writer = xmlWriter;

        writer.WriteStartDocument(true);

        writer.WriteStartElement(ExcelElements.DocumentProperties);

        writer.WriteAttributeString(RecordTableEnumerator.b("", 5), null, RecordTableEnumerator.b("", 5));

        writer.WriteAttributeString("xmlns", ExcelElements.XsiSchema, null, WorksheetXmlWriter5.DocPropsVTypesNamespace);

        DefinedNameCollection2 properties = m_workbook.Sheets().GetCustomProperties();

        int count = properties.Count;

        int i = 0;

        while (i < count)

        {

            TableEntry item = properties.GetAt(i);

            // Leaves out blob values, properties whose upper-cased name equals one fixed string,
            // and properties with the link flag.
            if (item.GetValueKind() != ValueKind.Blob

                && item.Name.ToUpper() != RecordTableEnumerator.b("", 5)

                && !item.HasLinkFlag())

            {

                WriteProperty(xmlWriter, item, index++);

            }

            i++;

        }

        writer.WriteEndElement();

        writer.WriteEndDocument();

        writer.Flush();

    }

    private void WriteProperty(XmlTextWriter xmlWriter, TableEntry property, int index)

    {

        xmlWriter.WriteStartElement(ExcelElements.Property);

        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));

        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), EnumTextConverter2.ToInvariantString(index));

        xmlWriter.WriteAttributeString(FileFormatKeywords.Name, property.Name);

        // The resolved-text attribute is added only when the property reports that it has one.
        if (property.HasResolvedText())

        {

            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", 1), property.GetResolvedText());

        }

        // Double is the default element name. It stays for Double values, for integers that fail
        // the range check below, and for any kind the switch does not list.
        string elementName = ExcelElements.Double;

        string str2 = null;

        ValueKind valueType = property.GetValueKind();

        switch (valueType)

        {

            case ValueKind.Boolean:

                elementName = ExcelElements.Boolean;

                // The boolean text is one of two fixed strings, picked by AsBoolean.
                str2 = property.AsBoolean() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);

                break;

            case ValueKind.DateTime:

            {

                elementName = ExcelElements.DateTime;

                DateTime num = (DateTime) property.Value;

                // Dates use the fixed XML date format under the invariant culture, so the output
                // does not change with the machine's locale.
                str2 = num.ToString(ExcelElements.XmlDateFormat, CultureInfo.InvariantCulture);

                break;

            }

            case ValueKind.String:

                elementName = ExcelElements.String;

                str2 = property.ToString();

                break;

            case ValueKind.Integer:

                // Only values strictly below int.MaxValue use the Int element. For example,
                // 3000000000 and int.MaxValue itself keep the Double name, while their text is
                // still the integer from ToString.
                if (property.AsInt64() < int.MaxValue)

                {

                    elementName = ExcelElements.Int;

                }

                str2 = property.ToString();

                break;

            case ValueKind.Double:

                str2 = property.ToString();

                break;

        }

        // The element name is the fixed prefix joined to the chosen name, and the value passes
        // through EncodeName before it is written.
        xmlWriter.WriteStartElement(ExcelElements.ElementPrefix + elementName);

        xmlWriter.WriteString(CellTokenMapper.EncodeName(str2));

        xmlWriter.WriteEndElement();

        xmlWriter.WriteEndElement();

    }

}
