/*
 * Turns section markup from a WordprocessingML-style XML reader into SectionProperties: column
 * layout, page size and orientation, and section break type. Every reader first picks its target
 * properties the same way: the format revision object when inHeaderFooter is set, otherwise
 * section.SectPr. ReadSection chooses between computing equal-width columns (ReadColumnLayout) and
 * copying an explicit column list (ReadColumnList). Lengths arrive in twentieths of a point and
 * are divided by 20 before being stored on Column objects. ParseSections drives a settings pass
 * over a whole stream, with a namespace scope opened around the ReadSettings call.
 */
using System;
using System.Xml;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using System.Globalization;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Read the section properties.
    /// </summary>
    private void ReadSection(XmlReader reader, Section section)
    {
        SectionProperties sectFormat = null;

        // Inside a header or footer, changes go to the object returned by the format revision,
        // cast with as, rather than to the live SectPr.
        if (inHeaderFooter)
            sectFormat = section.SectPr.FormatRevision.abvj() as SectionProperties;
        else
            sectFormat = section.SectPr;

        // The line-between flag is only switched on when the attribute is present and equals one
        // specific value; otherwise it is left as it was.
        string hasSectionColumns = reader.GetAttribute(BookmarkStart.b("", 11), namespaceUris[BookmarkStart.b("", 11)]);

        if (hasSectionColumns != null && hasSectionColumns == BookmarkStart.b("", 11))
            sectFormat.SetLineBetween(true);

        // A false result means columns have individual widths, so the child column elements are
        // read instead of computing a uniform layout.
        if (!ShouldReadColumns(reader))
        {
            sectFormat.SetEqualWidth(false);
            ReadColumnList(reader, section);
            return;
        }

        sectFormat.SetEqualWidth(true);
        ReadColumnLayout(reader, section);
    }

    private bool ShouldReadColumns(XmlReader reader)
    {
        string localName = reader.GetAttribute(BookmarkStart.b("", 2), namespaceUris[BookmarkStart.b("", 2)]);

        // Returns false when the attribute matches any of the listed values. A missing attribute
        // (null) matches none of them and yields true.
        if (localName == BookmarkStart.b("", 2))
            return false;
        if (localName == BookmarkStart.b("", 2))
            return false;
        if (localName == BookmarkStart.b("", 2))
            return false;

        return true;
    }

    private void ReadColumnLayout(XmlReader reader, Section section)
    {
        SectionProperties sectFormat = null;

        if (inHeaderFooter)
            sectFormat = section.SectPr.FormatRevision.abvj() as SectionProperties;
        else
            sectFormat = section.SectPr;

        // Page width and margins are multiplied by 20 so they share units with the spacing
        // attribute and the column widths computed below.
        float pageWidth = sectFormat.GetPageWidth() * 20;
        float leftMargin = sectFormat.GetMargins().Left * 20;
        float rightMargin = sectFormat.GetMargins().Right * 20;
        float defaultSpace = 0;
        float defaultWidth = 0;

        string columnCount = reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]);
        const int maxColumnCount = 45;
        int num = 1;
        if (columnCount != null)
            num = int.Parse(columnCount);

        // The count is clamped to 1..45, so zero or negative values give one column and 100 gives
        // 45. A non-numeric value makes int.Parse throw.
        if (num < 1)
            num = 1;
        else if (num > maxColumnCount)
            num = maxColumnCount;

        if (reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]) != null)
        {
            defaultSpace = ParseLengthToTwips(reader.GetAttribute(BookmarkStart.b("", 10), namespaceUris[BookmarkStart.b("", 10)]));
            sectFormat.SetColumnSpacing(FloatComparer.cnf(defaultSpace, 0));
        }

        // Usable width minus the gaps and gutter, split evenly. Example: width 612, margins 72
        // each, gutter 0, spacing 720, two columns: (12240 - 1440 - 1440 - 720) / 2 = 4320, stored
        // as 216.
        defaultWidth = (pageWidth - leftMargin - rightMargin - defaultSpace * (num - 1) - sectFormat.GetMargins().Gutter * 20) / num;

        if (sectFormat.GetColumns().Count > 0)
        {
            // When columns already exist and the element gives no count, the existing list is kept
            // unchanged.
            if (string.IsNullOrEmpty(columnCount))
                return;

            sectFormat.GetColumns().Clear();
        }

        for (int i = 0; i < num; i++)
        {
            Column column = new Column(document);

            column.Space = defaultSpace / 20;
            column.Width = defaultWidth / 20;

            sectFormat.GetColumns().Add(column);
        }
    }

    private void ReadColumnList(XmlReader reader, Section section)
    {
        // A self-closing element has no children, so the existing column list stays as it is.
        if (reader.IsEmptyElement)
            return;

        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        SectionProperties sectFormat = null;

        if (inHeaderFooter)
            sectFormat = section.SectPr.FormatRevision.abvj() as SectionProperties;
        else
            sectFormat = section.SectPr;

        string localName;
        Column column = null;
        float space = 0;
        float width = 0;
        bool isCleared = false;
        // The loop runs until the reader comes back to an element with the parent's local name, or
        // until the end of input, skipping nodes that are not elements.
        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            localName = reader.LocalName;
            if (localName != null && localName == BookmarkStart.b("", 11))
            {
                // float.MaxValue marks an attribute as absent, so a missing value leaves that
                // Column property at its default.
                space = float.MaxValue;
                width = float.MaxValue;

                if (reader.GetAttribute(BookmarkStart.b("", 11), namespaceUris[BookmarkStart.b("", 11)]) != null)
                {
                    // Values must be whole numbers, since int.Parse throws on decimals or unit
                    // suffixes.
                    space = int.Parse(reader.GetAttribute(BookmarkStart.b("", 11), namespaceUris[BookmarkStart.b("", 11)]));
                }

                if (reader.GetAttribute(BookmarkStart.b("", 11), namespaceUris[BookmarkStart.b("", 11)]) != null)
                {
                    width = int.Parse(reader.GetAttribute(BookmarkStart.b("", 11), namespaceUris[BookmarkStart.b("", 11)]));
                }

                column = new Column(document);

                if (space != float.MaxValue)
                    column.Space = space / 20;

                if (width != float.MaxValue)
                    column.Width = width / 20;

                // Existing columns are cleared only before the first column element, so later
                // elements add to the list rather than replacing it.
                if (sectFormat.GetColumns().Count > 0 && !isCleared)
                    sectFormat.GetColumns().Clear();

                isCleared = true;
                sectFormat.GetColumns().Add(column);
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private float ReadTwips(XmlReader reader, string name)
    {
        // For two names the fallback is -1; for all other names a missing value returns
        // float.MinValue.
        float defaultValue = 0;
        if (name == BookmarkStart.b("", 11) || name == BookmarkStart.b("", 11))
            defaultValue = -1f;

        string value = reader.GetAttribute(name, namespaceUris[BookmarkStart.b("", 11)]);

        if (string.IsNullOrEmpty(value))
        {
            if (defaultValue != -1f)
                return float.MinValue;

            return defaultValue;
        }

        // A value ending in the suffix is parsed as given, with the suffix removed. Bare numbers
        // are divided by 20, so "1440" gives 72.
        if (value.EndsWith(BookmarkStart.b("", 11)))
            return float.Parse(value.Replace(BookmarkStart.b("", 11), string.Empty), CultureInfo.InvariantCulture);

        return float.Parse(value, CultureInfo.InvariantCulture) / 20f;
    }

    private void ReadPageSetup(XmlReader reader, Section section)
    {
        SectionProperties sectFormat = null;

        if (inHeaderFooter)
            sectFormat = section.SectPr.FormatRevision.abvj() as SectionProperties;
        else
            sectFormat = section.SectPr;

        float height;
        float width;
        string orientation;
        height = ReadTwipsAttribute(reader, BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
        width = ReadTwipsAttribute(reader, BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);
        sectFormat.SetPageWidth(width);
        sectFormat.SetPageHeight(height);
        orientation = reader.GetAttribute(BookmarkStart.b("", 5), namespaceUris[BookmarkStart.b("", 5)]);

        // The orientation attribute is applied first, but the width/height comparison below runs
        // afterwards and sets the final orientation. A square page ends up portrait.
        if (orientation == BookmarkStart.b("", 5))
            sectFormat.aguz(PageOrientation.Landscape);
        else
            sectFormat.aguz(PageOrientation.Portrait);

        if (width > height)
            sectFormat.aguz(PageOrientation.Landscape);
        else
            sectFormat.aguz(PageOrientation.Portrait);
    }

    private void ApplySectionBreak(Section section, string breakType)
    {
        SectionProperties sectFormat = null;

        if (inHeaderFooter)
            sectFormat = section.SectPr.FormatRevision.abvj() as SectionProperties;
        else
            sectFormat = section.SectPr;

        // A missing break type and any unrecognised value both give NoBreak.
        if (breakType == null)
        {
            sectFormat.aguz(SectionBreakType.NoBreak);
            return;
        }

        if (breakType == BookmarkStart.b("", 4))
        {
            sectFormat.aguz(SectionBreakType.NewColumn);
            return;
        }

        if (breakType == BookmarkStart.b("", 4))
        {
            sectFormat.aguz(SectionBreakType.NewPage);
            return;
        }

        if (breakType == BookmarkStart.b("", 4))
        {
            sectFormat.aguz(SectionBreakType.EvenPage);
            return;
        }

        if (breakType == BookmarkStart.b("", 4))
        {
            sectFormat.aguz(SectionBreakType.Oddpage);
            return;
        }

        sectFormat.aguz(SectionBreakType.NoBreak);
    }

    private void ParseSections(Stream stream)
    {
        // The stream is rewound to the start, so callers may pass a stream that has already been
        // read.
        stream.Position = 0;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
        string rootName;

        if (reader == null)
            throw new Exception(BookmarkStart.b("", 5));

        // Skips the declaration, whitespace and comments to reach the root element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        rootName = reader.LocalName;

        // Only the two accepted root names are allowed; otherwise the exception message includes
        // the actual name that was found.
        if (reader.LocalName != BookmarkStart.b("", 5) && reader.LocalName != BookmarkStart.b("", 5))
            throw new XmlException(BookmarkStart.b("", 5) + reader.LocalName);

        // An empty root has no settings, so it returns before any namespace scope is opened.
        if (reader.IsEmptyElement)
            return;

        // The namespace scope must be opened before ReadSettings and popped afterwards, so lookups
        // during settings parsing resolve against this root.
        EnterNamespace(reader, BookmarkStart.b("", 5));
        reader.Read();
        ReadSettings(reader, rootName);
        PopNamespace();
    }
}
