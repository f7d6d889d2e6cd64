/*
 * Reads section layout (columns, section break type, page margins, page size) from a
 * WordprocessingML XmlReader into a SectionFormat, and loads the document root. Each section
 * reader first picks its target: when the shared inHeaderFooter flag is set it writes to the
 * format returned by the section's FormatRevision, otherwise to section.SectPr directly. Sizes are
 * moved between twips and points by multiplying or dividing by 20. LoadDocumentXml rewinds the
 * stream, checks the root element, and wraps ReadBody in a PushNamespace/PopNamespace pair.
 */
using System;
using System.Xml;
using System.IO;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxParser : IDisposable
{
    #region private method

    //read cols
    private void ReadSectionElement(XmlReader reader, Section section)
    {
        // The target format is chosen the same way as in the other section readers, so
        // header/footer parsing never writes into the section's own properties.
        SectionFormat sectPr;
        if (this.inHeaderFooter)
        {
            sectPr = (section.SectPr.FormatRevision.GetFormat() as SectionFormat);
        }
        else
        {
            sectPr = section.SectPr;
        }
        // Attribute names and their namespaces come in pairs: the namespace is looked up in
        // attributeNames by the same key as the name.
        string separator = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
        if (separator == BookmarkStart.b("", 10))
        {
            sectPr.SetLineBetween(true);
        }
        // The equal-width branch works out column widths from the page geometry, while the other
        // branch reads each child column element for its own width and spacing.
        if (IsSectionStart(reader))
        {
            sectPr.SetEqualWidth(true);
            ReadColumns(reader, section);
        }
        else
        {
            sectPr.SetEqualWidth(false);
            ReadColumnList(reader, section);
        }
    }

    private bool IsSectionStart(XmlReader reader)
    {
        // Returns false when the attribute equals one of the listed values and true for any other
        // value.
        string num = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
        if (num == BookmarkStart.b("", 7) || num == BookmarkStart.b("", 7) || num == BookmarkStart.b("", 7))
        {
            return false;
        }
        return true;
    }

    //read cols with equal width
    private void ReadColumns(System.Xml.XmlReader reader, Section section)
    {
        SectionFormat sectPr = null;
        if (this.inHeaderFooter)
        {
            sectPr = (section.SectPr.FormatRevision.GetFormat() as SectionFormat);
        }
        else
        {
            sectPr = section.SectPr;
        }

        // Page width and margins are stored in points, so they are scaled by 20 to twips to match
        // the spacing read from the attribute. Example: 612 pt becomes 12240 twips.
        float pageWidth = sectPr.GetPageWidth() * 20f;
        float leftMargin = sectPr.GetMargins().Left * 20f;
        float rightMargin = sectPr.GetMargins().Right * 20f;
        float space = 0f;
        float width = 0f;//twip
        int cols = 1;

        // The column count stays 1 when the attribute is absent, and int.Parse throws
        // FormatException for non-integer text.
        string colsString = reader.GetAttribute(BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
        if (colsString != null)
        {
            cols = int.Parse(colsString);
        }
        if (reader.GetAttribute(BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]) != null)
        {
            // The spacing is treated as twips from here on, since it is divided by 20 when stored
            // on each column.
            space = ParseTwips2(reader.GetAttribute(BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]));
            sectPr.SetColumnSpacing(FloatComparer.Round(space, 0));
        }
        float gutter = sectPr.GetMargins().Gutter * 20f;
        // Worked example: page 12240, left and right margins 1440 each, gutter 0, spacing 720 and
        // 2 columns give (12240 - 2880 - 720) / 2 = 4320 twips, or 216 pt per column.
        width = (pageWidth - leftMargin -
                      rightMargin - space * (cols - 1) - gutter) / cols;

        // An existing column list is kept when this element gives no count, and otherwise it is
        // cleared so the rebuilt columns do not add to the old ones.
        if (sectPr.GetColumns().Count > 0)
        {
            if (string.IsNullOrEmpty(colsString))
            {
                return;
            }
            sectPr.GetColumns().Clear();
        }

        // Every column gets the same spacing and width, converted back to points.
        for (int i = 0; i < cols; i++)
        {
            Column column = new Column(this.document);
            column.Space = space / 20f;
            column.Width = width / 20f;
            sectPr.GetColumns().Add(column);
        }
    }

    //read col elements
    private void ReadColumnList(XmlReader reader, Section section)
    {
        // An empty element has no children, so the existing columns are left untouched.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The container's local name is kept so the loop can stop when the reader reaches a node
        // with that same name (its end tag), or at end of file.
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        SectionFormat sectPr;
        if (this.inHeaderFooter)
        {
            sectPr = (section.SectPr.FormatRevision.GetFormat() as SectionFormat);
        }
        else
        {
            sectPr = section.SectPr;
        }
        // Set after the first matching child, so the old column list is cleared only once, before
        // the first new column, and later children append.
        bool cleared = false;

        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if (reader.LocalName == BookmarkStart.b("", 19))
                {
                    // float.MaxValue marks an attribute as missing, so the Column keeps its own
                    // default for that property instead of being overwritten.
                    float space = float.MaxValue;
                    float width = float.MaxValue;
                    if (reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]) != null)
                    {
                        space = int.Parse(reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]));
                    }
                    if (reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]) != null)
                    {
                        width = int.Parse(reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]));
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
                    if (sectPr.GetColumns().Count > 0 && !cleared)
                    {
                        sectPr.GetColumns().Clear();
                    }
                    cleared = true;
                    sectPr.GetColumns().Add(column);
                }
                // Each element node is consumed by a single Read, whether or not it matched,
                // before whitespace is skipped.
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    //convert section break
    private void ApplySectionBreak(Section section, string breakType)
    {
        // Both branches map the break string the same way and differ only in the format they write
        // to. Any unrecognised value, including null, falls to the default case and gives NoBreak.
        if (this.inHeaderFooter)
        {
            SectionFormat formatSectionParser = (section.SectPr.FormatRevision.GetFormat() as SectionFormat);


            switch (breakType)
            {
                case "oddPage":
                    formatSectionParser.SetBreakType(SectionBreakType.Oddpage);
                    break;

                case "nextPage":
                    formatSectionParser.SetBreakType(SectionBreakType.NewPage);
                    break;

                case "evenPage":
                    formatSectionParser.SetBreakType(SectionBreakType.EvenPage);
                    break;

                case "nextColumn":
                    formatSectionParser.SetBreakType(SectionBreakType.NewColumn);
                    break;
                default:
                    formatSectionParser.SetBreakType(SectionBreakType.NoBreak);
                    break;
            }
        }
        else
        {
            SectionFormat sectionProperties = section.SectPr;


            switch (breakType)
            {
                case "oddPage":
                    sectionProperties.SetBreakType(SectionBreakType.Oddpage);
                    break;

                case "nextPage":
                    sectionProperties.SetBreakType(SectionBreakType.NewPage);
                    break;

                case "evenPage":
                    sectionProperties.SetBreakType(SectionBreakType.EvenPage);
                    break;

                case "nextColumn":
                    sectionProperties.SetBreakType(SectionBreakType.NewColumn);
                    break;
                default:
                    sectionProperties.SetBreakType(SectionBreakType.NoBreak);
                    break;
            }
        }

    }

    //read pgMar
    private void ReadPageMargins(XmlReader reader, Section section)
    {
        SectionFormat sectPr;
        if (this.inHeaderFooter)
        {
            sectPr = (section.SectPr.FormatRevision.GetFormat() as SectionFormat);
        }
        else
        {
            sectPr = section.SectPr;
        }

        // ParseTwips returns float.MinValue for a missing attribute under most names, so each
        // margin is overwritten only when its attribute is present.
        float top = ParseTwips(reader, BookmarkStart.b("", 8));
        if (top != float.MinValue)
        {
            sectPr.GetMargins().Top = top;
        }
        float right = ParseTwips(reader, BookmarkStart.b("", 8));
        if (right != float.MinValue)
        {
            sectPr.GetMargins().Right = right;
        }
        float bottom = ParseTwips(reader, BookmarkStart.b("", 8));
        if (bottom != float.MinValue)
        {
            sectPr.GetMargins().Bottom = bottom;
        }
        float left = ParseTwips(reader, BookmarkStart.b("", 8));
        if (left != float.MinValue)
        {
            sectPr.GetMargins().Left = left;
        }
        float header = ParseTwips(reader, BookmarkStart.b("", 8));
        if (header != float.MinValue)
        {
            sectPr.SetHeaderDistance(header);
            // The shared field defaultFontSize also changes here: it takes the header distance
            // when one is present and is reset to 0f when it is absent.
            this.defaultFontSize = header;
        }
        else
        {
            this.defaultFontSize = 0f;
        }
        float footer = ParseTwips(reader, BookmarkStart.b("", 8));
        // Footer and gutter are checked against -1f rather than float.MinValue. ParseTwips returns
        // -1f for a missing attribute only for the two names it singles out.
        if (footer != -1f)
        {
            sectPr.SetFooterDistance(footer);
        }
        float gutter = ParseTwips(reader, BookmarkStart.b("", 8));
        if (gutter != -1f)
        {
            sectPr.SetGutter(gutter);
        }
    }

    //read a margin value in points
    private float ParseTwips(XmlReader reader, string name)
    {
        // A missing or empty attribute yields -1f for the two singled-out names and float.MinValue
        // for any other name. A value that does not end with the suffix is read as twips and
        // divided by 20, so "1440" gives 72 pt. A value with the suffix is taken as points once
        // the suffix is removed.
        float num = 0f;
        if (name == BookmarkStart.b("", 3) || name == BookmarkStart.b("", 3))
        {
            num = -1f;
        }
        string attribute = reader.GetAttribute(name, attributeNames[BookmarkStart.b("", 3)]);
        if (string.IsNullOrEmpty(attribute))
        {
            if (num != -1f)
            {
                return float.MinValue;
            }
            return num;
        }
        if (!attribute.EndsWith(BookmarkStart.b("", 3)))
        {
            // InvariantCulture makes ".5" parse the same whatever the current thread's locale is.
            return float.Parse(attribute, CultureInfo.InvariantCulture) / 20f;
        }
        return float.Parse(attribute.Replace(BookmarkStart.b("", 3), string.Empty),
            CultureInfo.InvariantCulture);
    }


    //read pgSz
    private void ReadPageOrientation(XmlReader reader, Section section)
    {
        SectionFormat sectionProperties = null;
        if (this.inHeaderFooter)
        {
            sectionProperties = (section.SectPr.FormatRevision.GetFormat() as SectionFormat);

        }
        else
        {
            sectionProperties = section.SectPr;
        }

        float height = GetTwipsAttribute(reader, BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
        float width = GetTwipsAttribute(reader, BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
        // Width and height are stored before orientation is set, so the orientation calls below
        // can use the values just read.
        sectionProperties.SetPageWidth(width);
        sectionProperties.SetPageHeight(height);

        string orientation = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
        sectionProperties.SetOrientation((orientation == BookmarkStart.b("", 12)) ? PageOrientation.Landscape : PageOrientation.Portrait);
        // The call based on the dimensions comes last, so it decides the stored orientation.
        // Example: width 842 and height 595 give Landscape.
        sectionProperties.SetOrientation((width > height) ? PageOrientation.Landscape : PageOrientation.Portrait);
    }

    #endregion

    #region load word document

    //read document element
    private void LoadDocumentXml(Stream stream)
    {
        // The stream is rewound so the reader starts at the first byte. Setting Position throws
        // NotSupportedException on a stream that cannot seek.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader == null)
        {
            throw new Exception(BookmarkStart.b("", 15));
        }
        // Moves past the XML declaration, comments and whitespace until the reader sits on the
        // root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        string localName = reader.LocalName;
        // The root's local name must match one of the two expected names, and otherwise an
        // XmlException carrying the found name is thrown.
        if (reader.LocalName != BookmarkStart.b("", 15) && reader.LocalName != BookmarkStart.b("", 15))
        {
            throw new XmlException(BookmarkStart.b("", 15) + reader.LocalName);
        }
        // An empty root has no body, so the method returns before PushNamespace and the push and
        // pop stay balanced.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // ReadBody is given the root's local name so it can recognise the closing tag, and
        // PopNamespace undoes this push once the body has been read.
        PushNamespace(reader, BookmarkStart.b("", 15));
        reader.Read();
        ReadBody(reader, localName);
        PopNamespace();
    }

    #endregion

}
