/*
 * Reads a Word XML document and its section layout (columns, margins, page size, break type) into
 * WelriTec section properties. Each section reader first picks its target: while IsFirstRun is set
 * it writes into the format held by the section's revision, otherwise into the section's own
 * properties. ReadSectionElement then chooses between columns of equal width computed from a count
 * (ReadColumns) and columns listed one by one as child elements (ReadColumnElements). Length
 * attributes are read as twips and stored in points by dividing by 20, unless the value carries
 * the decoded unit suffix. ReadDocument2 checks the root element and brackets ReadSettings with a
 * namespace push and pop.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Tables;
using System.Globalization;
using SizeF = System.Drawing.SizeF;
using Spire.CompoundFile.Doc;
using System.IO;
using WelriTec.Collections;

partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Turns on the line between columns only when the separator attribute equals the decoded
    /// value. IsUnsetAttribute then picks the column path: true gives equal columns built from a
    /// count, false gives the listed child columns.
    /// </summary>
    private void ReadSectionElement(XmlReader reader, Section section)
    {
        SectionProperties properties = IsFirstRun
            ? section.SectPr.FormatRevision.GetFormat() as SectionProperties
            : section.SectPr;
        string separator = reader.GetAttribute(BookmarkStart.Decode("䞆", 6), this.attributeNames[BookmarkStart.Decode("䞆", 6)]);
        if (separator != null && separator == BookmarkStart.Decode("", 6))
        {
            properties.SetLineBetween(true);
        }
        if (IsUnsetAttribute(reader))
        {
            properties.SetEqualWidth(true);
            ReadColumns(reader, section);
        }
        else
        {
            properties.SetEqualWidth(false);
            ReadColumnElements(reader, section);
        }
    }

    /// <summary>
    /// Returns false when the attribute matches any of the three compared decoded values and true
    /// for any other value.
    /// </summary>
    private bool IsUnsetAttribute(XmlReader reader)
    {
        string value = reader.GetAttribute(BookmarkStart.Decode("䞈", 11), this.attributeNames[BookmarkStart.Decode("䞈", 11)]);
        if (value == BookmarkStart.Decode("", 11))
        {
            return false;
        }
        if (value == BookmarkStart.Decode("", 11))
        {
            return false;
        }
        if (value == BookmarkStart.Decode("", 11))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Builds count columns of equal width from the page geometry. Geometry in points is scaled by
    /// 20 to twips so it can be combined with the spacing in twips, and the results are divided
    /// back by 20 into points.
    /// </summary>
    private void ReadColumns(XmlReader reader, Section section)
    {
        SectionProperties properties = IsFirstRun
            ? section.SectPr.FormatRevision.GetFormat() as SectionProperties
            : section.SectPr;
        float pageWidth = properties.GetPageWidth() * 20f;
        float leftMargin = properties.GetPageMargins().Left * 20f;
        float rightMargin = properties.GetPageMargins().Right * 20f;
        float spacing = 0f;
        float columnWidth = 0f;
        // A missing count attribute means one column; int.Parse throws on text that is not an
        // integer.
        int count = 1;
        string countText = reader.GetAttribute(BookmarkStart.Decode("䞮", 5), this.attributeNames[BookmarkStart.Decode("䞮", 5)]);
        if (countText != null)
        {
            count = int.Parse(countText);
        }
        if (reader.GetAttribute(BookmarkStart.Decode("䞲", 5), this.attributeNames[BookmarkStart.Decode("䞲", 5)]) != null)
        {
            spacing = ParseTwips(reader.GetAttribute(BookmarkStart.Decode("䞲", 5), this.attributeNames[BookmarkStart.Decode("䞲", 5)]));
            properties.SetHeaderDistance(FloatComparer.Round(spacing, 0));
        }
        float gutter = properties.GetPageMargins().Gutter * 20f;
        // Example: a 612 pt page gives 12240 twips; with 72 pt margins (1440 each), 720 twips
        // spacing, two columns and no gutter, (12240 - 2880 - 720) / 2 = 4320 twips, so each
        // column is 216 pt wide with 36 pt spacing.
        columnWidth = (pageWidth - leftMargin - rightMargin - spacing * (count - 1) - gutter) / count;
        if (properties.GetColumns().Count > 0)
        {
            // Columns that already exist are kept when no count was given and are replaced only
            // when the attribute states a count.
            if (string.IsNullOrEmpty(countText))
            {
                return;
            }
            properties.GetColumns().ClearItems();
        }
        // A count of zero adds no columns.
        for (int i = 0; i < count; i++)
        {
            Column column = new Column(this.document);
            column.Space = spacing / 20f;
            column.Width = columnWidth / 20f;
            properties.GetColumns().Add(column);
        }
    }

    /// <summary>
    /// Reads the explicit column children up to the end of the element whose name was recorded at
    /// entry. An empty element has no children, and the early return stops the loop from scanning
    /// past it.
    /// </summary>
    private void ReadColumnElements(XmlReader reader, Section section)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        SectionProperties properties = IsFirstRun
            ? section.SectPr.FormatRevision.GetFormat() as SectionProperties
            : section.SectPr;
        bool columnsCleared = false;
        // Stops at the closing tag of the starting element, or at end of input for a truncated
        // document.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null && localName == BookmarkStart.Decode("", 3))
            {
                // float.MaxValue marks an attribute that is absent, so that column keeps the
                // Column defaults for that value.
                float space = float.MaxValue;
                float width = float.MaxValue;
                if (reader.GetAttribute(BookmarkStart.Decode("", 3), this.attributeNames[BookmarkStart.Decode("", 3)]) != null)
                {
                    space = int.Parse(reader.GetAttribute(BookmarkStart.Decode("", 3), this.attributeNames[BookmarkStart.Decode("", 3)]));
                }
                if (reader.GetAttribute(BookmarkStart.Decode("", 3), this.attributeNames[BookmarkStart.Decode("", 3)]) != null)
                {
                    width = int.Parse(reader.GetAttribute(BookmarkStart.Decode("", 3), this.attributeNames[BookmarkStart.Decode("", 3)]));
                }
                Column column = new Column(this.document);
                if (space != float.MaxValue)
                {
                    column.Space = space / 20f;
                }
                if (width != float.MaxValue)
                {
                    column.Width = width / 20f;
                }
                // Inherited columns are cleared only once, before the first listed column, so each
                // later child adds to the new list instead of wiping it.
                if (properties.GetColumns().Count > 0 && !columnsCleared)
                {
                    properties.GetColumns().ClearItems();
                }
                columnsCleared = true;
                properties.GetColumns().Add(column);
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Each margin is overwritten only when ReadPointValue returns a real value, so a missing
    /// attribute keeps the current margin.
    /// </summary>
    private void ReadPageMargins(XmlReader reader, Section section)
    {
        SectionProperties properties = IsFirstRun
            ? section.SectPr.FormatRevision.GetFormat() as SectionProperties
            : section.SectPr;
        float top = ReadPointValue(reader, BookmarkStart.Decode("", 5));
        if (top != float.MinValue)
        {
            properties.GetPageMargins().Top = top;
        }
        float right = ReadPointValue(reader, BookmarkStart.Decode("", 5));
        if (right != float.MinValue)
        {
            properties.GetPageMargins().Right = right;
        }
        float bottom = ReadPointValue(reader, BookmarkStart.Decode("", 5));
        if (bottom != float.MinValue)
        {
            properties.GetPageMargins().Bottom = bottom;
        }
        float left = ReadPointValue(reader, BookmarkStart.Decode("", 5));
        if (left != float.MinValue)
        {
            properties.GetPageMargins().Left = left;
        }
        float header = ReadPointValue(reader, BookmarkStart.Decode("", 5));
        if (header != float.MinValue)
        {
            properties.SetHeaderDistance(header);
            // FontScale follows the header distance, or is reset to 0 when the header attribute is
            // absent.
            FontScale = header;
        }
        else
        {
            FontScale = 0f;
        }
        float footer = ReadPointValue(reader, BookmarkStart.Decode("", 5));
        if (footer != -1f)
        {
            properties.SetFooterDistance(footer);
        }
        float gutter = ReadPointValue(reader, BookmarkStart.Decode("", 5));
        if (gutter != -1f)
        {
            properties.SetGutter(gutter);
        }
    }

    /// <summary>
    /// Returns the attribute in points. For a missing or empty value the two decoded names get -1
    /// and every other name gets float.MinValue, the marker that callers test for.
    /// </summary>
    private float ReadPointValue(XmlReader reader, string attributeName)
    {
        float defaultValue;
        if (attributeName == BookmarkStart.Decode("", 1) || attributeName == BookmarkStart.Decode("", 1))
        {
            defaultValue = -1;
        }
        else
        {
            defaultValue = 0;
        }
        string value = reader.GetAttribute(attributeName, this.attributeNames[BookmarkStart.Decode("䞆", 1)]);
        if (string.IsNullOrEmpty(value))
        {
            if (defaultValue != -1f)
            {
                return float.MinValue;
            }
            return defaultValue;
        }
        // A value with the decoded suffix is already in points and has only the suffix removed. A
        // bare number is twips, so "1440" gives 72.
        if (value.EndsWith(BookmarkStart.Decode("", 1)))
        {
            return float.Parse(value.Replace(BookmarkStart.Decode("", 1), string.Empty), CultureInfo.InvariantCulture);
        }
        return float.Parse(value, CultureInfo.InvariantCulture) / 20f;
    }

    /// <summary>
    /// Width and height are read as floats and stored as given, without the division by 20 used by
    /// ReadPointValue.
    /// </summary>
    private void ReadPageSize(XmlReader reader, Section section)
    {
        SectionProperties properties = IsFirstRun
            ? section.SectPr.FormatRevision.GetFormat() as SectionProperties
            : section.SectPr;
        float height = ReadFloatAttribute(reader, BookmarkStart.Decode("", 2), this.attributeNames[BookmarkStart.Decode("", 2)]);
        float width = ReadFloatAttribute(reader, BookmarkStart.Decode("", 2), this.attributeNames[BookmarkStart.Decode("", 2)]);
        properties.SetPageWidth(width);
        properties.SetPageHeight(height);
        string orientation = reader.GetAttribute(BookmarkStart.Decode("", 2), this.attributeNames[BookmarkStart.Decode("", 2)]);
        properties.SetOrientation(orientation == BookmarkStart.Decode("", 2) ? PageOrientation.Landscape : PageOrientation.Portrait);
        // This call runs last and sets the orientation from the page shape: 842 by 595 gives
        // Landscape, and a square page gives Portrait.
        properties.SetOrientation(width > height ? PageOrientation.Landscape : PageOrientation.Portrait);
    }

    /// <summary>
    /// Maps the break attribute to a section break type, and both a null value and any value it
    /// does not recognise give NoBreak.
    /// </summary>
    private void ApplySectionBreak(Section section, string breakType)
    {
        SectionProperties properties = IsFirstRun
            ? section.SectPr.FormatRevision.GetFormat() as SectionProperties
            : section.SectPr;
        if (breakType == null)
        {
            properties.SetBreakCode(SectionBreakType.NoBreak);
        }
        else if (breakType == BookmarkStart.Decode("", 5))
        {
            properties.SetBreakCode(SectionBreakType.NewColumn);
        }
        else if (breakType == BookmarkStart.Decode("䠔", 5))
        {
            properties.SetBreakCode(SectionBreakType.NewPage);
        }
        else if (breakType == BookmarkStart.Decode("䠎", 5))
        {
            properties.SetBreakCode(SectionBreakType.EvenPage);
        }
        else if (breakType == BookmarkStart.Decode("", 5))
        {
            properties.SetBreakCode(SectionBreakType.Oddpage);
        }
        else
        {
            properties.SetBreakCode(SectionBreakType.NoBreak);
        }
    }

    /// <summary>
    /// Parses the whole stream from its start. Setting Position needs a seekable stream.
    /// </summary>
    private void ReadDocument2(Stream stream)
    {
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        if (xmlReader == null)
        {
            throw new Exception(BookmarkStart.Decode("", 15));
        }
        // Passes over nodes before the root, such as the XML declaration or comments.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        string rootName = xmlReader.LocalName;
        // Only the two decoded root names are accepted, and the exception message ends with the
        // name that was found.
        if (xmlReader.LocalName != BookmarkStart.Decode("䜼", 15) && xmlReader.LocalName != BookmarkStart.Decode("", 15))
        {
            throw new XmlException(BookmarkStart.Decode("", 15) + xmlReader.LocalName);
        }
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        // EnterNamespace and PopNamespace are paired around ReadSettings, so the namespace state
        // is restored only if ReadSettings returns normally.
        EnterNamespace(xmlReader, BookmarkStart.Decode("", 15));
        xmlReader.Read();
        ReadSettings(xmlReader, rootName);
        PopNamespace();
    }
}
