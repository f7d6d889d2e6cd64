/*
 * Reads a section's page and column settings from XML into its SectionProperties. Each reader
 * picks its target the same way: the revision copy from FormatRevision.abwg() when
 * hasRevisionSection is set, otherwise SectPr itself. Attribute lengths are parsed and divided by
 * 20, so twips become points. ReadFromStream checks the root element, enters a namespace scope,
 * hands the children to ReadSettings and then leaves the scope. ReadSectionFlags decides whether
 * columns are built as equal-width from a count or read one by one from col elements.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class CharacterFormatReader : IDisposable
{
    private void ReadPageBorders(XmlReader reader, Section section)
    {
        // When hasRevisionSection is set, values go to the revision copy rather than the live
        // section properties.
        SectionProperties properties = this.hasRevisionSection
            ? section.SectPr.FormatRevision.abwg() as SectionProperties
            : section.SectPr;

        string offsetFrom = reader.GetAttribute("offsetFrom", this.namespaceUris["offsetFrom"]);
        if (offsetFrom != null)
        {
            // Only an exact match with the fixed value gives PageEdge; any other value present
            // gives Text.
            properties.agvw(offsetFrom == BookmarkStart.b("", 0)
                ? PageBorderOffsetFrom.PageEdge
                : PageBorderOffsetFrom.Text);
        }

        string display = reader.GetAttribute("display", this.namespaceUris["display"]);
        if (display != null)
        {
            // Any display value other than the two named ones, including an empty one, falls
            // through to AllPages.
            if (display == "firstPage")
            {
                properties.agvw(PageBordersApplyType.FirstPage);
            }
            else if (display == "notFirstPage")
            {
                properties.agvw(PageBordersApplyType.AllExceptFirstPage);
            }
            else
            {
                properties.agvw(PageBordersApplyType.AllPages);
            }
        }

        string zOrder = reader.GetAttribute("zOrder", this.namespaceUris["zOrder"]);
        // Only "behind" changes the flag; any other zOrder value leaves it as it was.
        if (zOrder != null && zOrder == "behind")
        {
            properties.agwx(false);
        }

        // The attributes are read first, while the reader still sits on the start element.
        this.ReadPageBorderElements(reader, section);
    }

    private void ReadSectionFlags(XmlReader reader, Section section)
    {
        SectionProperties properties = this.hasRevisionSection
            ? section.SectPr.FormatRevision.abwg() as SectionProperties
            : section.SectPr;

        string attribute = reader.GetAttribute("val", this.namespaceUris["val"]);
        if (attribute != null && attribute == "true")
        {
            properties.agwf(true);
        }

        // A missing val attribute counts as true here, so the equal-width path is taken.
        if (this.IsSectionBreakNext(reader))
        {
            properties.agxa(true);
            this.ReadColumnLayout(reader, section);
        }
        else
        {
            properties.agxa(false);
            this.ReadColumnItems(reader, section);
        }
    }

    private bool IsSectionBreakNext(XmlReader reader)
    {
        string attribute = reader.GetAttribute("val", this.namespaceUris["val"]);
        // Only these three strings give false; null or any other text gives true.
        if (attribute == "zero" || attribute == "false" || attribute == "off")
        {
            return false;
        }
        return true;
    }

    private void ReadColumnLayout(XmlReader reader, Section section)
    {
        SectionProperties properties = this.hasRevisionSection
            ? section.SectPr.FormatRevision.abwg() as SectionProperties
            : section.SectPr;

        // These values are scaled by 20 so the width sum below is done in twips, the same unit as
        // the parsed spacing.
        float pageWidth = properties.agwz() * 20f;
        float leftMargin = properties.agvv().Left * 20f;
        float rightMargin = properties.agvv().Right * 20f;
        float spacing = 0f;
        float columnWidth = 0f;
        int count = 1;

        string countValue = reader.GetAttribute("equalWidth", this.namespaceUris["equalWidth"]);
        if (countValue != null)
        {
            // int.Parse throws on text that is not an integer, and a count of zero makes the width
            // division below divide by zero.
            count = int.Parse(countValue);
        }

        string spaceValue = reader.GetAttribute("space", this.namespaceUris["space"]);
        if (spaceValue != null)
        {
            spacing = this.ParseTwips2(spaceValue);
            properties.agxg(FloatComparer.cnw(spacing, 0));
        }

        float gutter = properties.agvv().Gutter * 20f;
        // Example: pageWidth 12240, margins 1440 each, spacing 720, count 2, gutter 0 gives (12240
        // - 1440 - 1440 - 720) / 2 = 4320 twips, stored below as 216 points.
        columnWidth = (pageWidth - leftMargin - rightMargin - spacing * (count - 1) - gutter) / count;

        if (properties.agxn().Count > 0)
        {
            // Existing columns are kept when no count attribute was given; the count is then the
            // default 1 and no columns are added.
            if (string.IsNullOrEmpty(countValue))
            {
                return;
            }
            // The old columns are cleared before the new equal-width set is added, so no
            // duplicates build up.
            properties.agxn().cgs();
        }

        for (int i = 0; i < count; i++)
        {
            Column column = new Column(this.document);
            column.Space = spacing / 20f;
            column.Width = columnWidth / 20f;
            properties.agxn().Add(column);
        }
    }

    private void ReadColumnItems(XmlReader reader, Section section)
    {
        // A self-closing element has no col children and no end tag to stop at, so nothing is
        // read.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string startName = reader.LocalName;
        reader.Read();
        this.SkipWhitespace(reader);

        SectionProperties properties = this.hasRevisionSection
            ? section.SectPr.FormatRevision.abwg() as SectionProperties
            : section.SectPr;
        bool columnsCleared = false;

        // The loop stops on the node whose name matches the opening element, which is its end tag,
        // or at end of input.
        while (reader.LocalName != startName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "col")
            {
                // float.MaxValue marks "attribute absent", so an absent value leaves the Column's
                // own default in place.
                float space = float.MaxValue;
                float width = float.MaxValue;

                if (reader.GetAttribute("space", this.namespaceUris["space"]) != null)
                {
                    space = int.Parse(reader.GetAttribute("space", this.namespaceUris["space"]));
                }
                if (reader.GetAttribute("w", this.namespaceUris["w"]) != null)
                {
                    width = int.Parse(reader.GetAttribute("w", this.namespaceUris["w"]));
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

                // The columnsCleared flag makes sure existing columns are cleared only before the
                // first col, not before each one.
                if (properties.agxn().Count > 0 && !columnsCleared)
                {
                    properties.agxn().cgs();
                }
                columnsCleared = true;
                properties.agxn().Add(column);
            }

            // Moves forward on every node, not only on col elements, so unknown children are
            // skipped.
            reader.Read();
            this.SkipWhitespace(reader);
        }
    }

    private void ReadPageMargins(XmlReader reader, Section section)
    {
        SectionProperties properties = this.hasRevisionSection
            ? section.SectPr.FormatRevision.abwg() as SectionProperties
            : section.SectPr;

        float top = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 10));
        if (top != float.MinValue)
        {
            properties.agvv().Top = top;
        }

        float right = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 10));
        if (right != float.MinValue)
        {
            properties.agvv().Right = right;
        }

        float bottom = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 10));
        if (bottom != float.MinValue)
        {
            properties.agvv().Bottom = bottom;
        }

        float left = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 10));
        if (left != float.MinValue)
        {
            properties.agvv().Left = left;
        }

        float spacing = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 10));
        if (spacing != float.MinValue)
        {
            properties.agxg(spacing);
            // lastWidth keeps the spacing for later use and is reset to 0 when the attribute is
            // absent.
            this.lastWidth = spacing;
        }
        else
        {
            this.lastWidth = 0f;
        }

        float headerDistance = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 10));
        if (headerDistance != -1f)
        {
            properties.agwq(headerDistance);
        }

        float footerDistance = this.ReadTwipsAttribute(reader, BookmarkStart.b("", 10));
        if (footerDistance != -1f)
        {
            properties.agvw(footerDistance);
        }
    }

    private float ReadTwipsAttribute(XmlReader reader, string name)
    {
        // Only these two names get -1 as their result when empty; every other name reports absence
        // as float.MinValue.
        float result = (name == "space" || name == "w:val") ? -1 : 0;
        string attribute = reader.GetAttribute(name, this.namespaceUris[BookmarkStart.b("", 11)]);

        if (string.IsNullOrEmpty(attribute))
        {
            if (result != -1f)
            {
                // float.MinValue is the "not present" signal the callers test before setting a
                // margin.
                return float.MinValue;
            }
            return result;
        }

        if (attribute.EndsWith("w"))
        {
            return float.Parse(attribute.Replace("w:val", string.Empty), CultureInfo.InvariantCulture);
        }
        // Example: "1440" becomes 1440 / 20 = 72 points; InvariantCulture keeps the decimal point
        // the same under any locale.
        return float.Parse(attribute, CultureInfo.InvariantCulture) / 20f;
    }

    private void ReadPageSize(XmlReader reader, Section section)
    {
        SectionProperties properties = this.hasRevisionSection
            ? section.SectPr.FormatRevision.abwg() as SectionProperties
            : section.SectPr;

        float width = this.ReadTwipsAttribute(reader, "w", this.namespaceUris["w"]);
        float height = this.ReadTwipsAttribute(reader, "h", this.namespaceUris["h"]);
        // Height goes to agxa and width to agwn.
        properties.agxa(height);
        properties.agwn(width);

        string attribute = reader.GetAttribute("orient", this.namespaceUris["orient"]);
        // Any orient value other than "landscape", or a missing one, counts as Portrait here.
        properties.agvw(attribute == "landscape" ? PageOrientation.Landscape : PageOrientation.Portrait);
        properties.agvw(height > width ? PageOrientation.Landscape : PageOrientation.Portrait);
    }

    private void ApplySectionBreakType(Section section, string breakType)
    {
        SectionProperties properties = this.hasRevisionSection
            ? section.SectPr.FormatRevision.abwg() as SectionProperties
            : section.SectPr;

        // A missing break type and any unrecognised value both end up as NoBreak.
        if (breakType == null)
        {
            properties.agvw(SectionBreakType.NoBreak);
            return;
        }

        if (breakType == "nextColumn")
        {
            properties.agvw(SectionBreakType.NewColumn);
            return;
        }
        if (breakType == "nextPage")
        {
            properties.agvw(SectionBreakType.NewPage);
            return;
        }
        if (breakType == "evenPage")
        {
            properties.agvw(SectionBreakType.EvenPage);
            return;
        }
        if (breakType == "oddPage")
        {
            properties.agvw(SectionBreakType.Oddpage);
            return;
        }
        properties.agvw(SectionBreakType.NoBreak);
    }

    private void ReadFromStream(Stream stream)
    {
        // The stream is rewound so reading starts at the root element even if it was read before.
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.cnm(stream);
        if (reader == null)
        {
            // A null reader means the stream could not be opened for XML, so parsing stops with an
            // exception.
            throw new Exception("body");
        }

        // Skips the declaration, comments and whitespace before the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        string startTagName = reader.LocalName;
        if (reader.LocalName != "body" && reader.LocalName != BookmarkStart.b("", 3))
        {
            throw new XmlException("body" + reader.LocalName);
        }

        // An empty root element has no settings to read.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The namespace scope must be open before the children are read and is closed only after
        // ReadSettings returns.
        this.EnterNamespace(reader, BookmarkStart.b("", 3));
        // Steps past the root start tag so ReadSettings begins on the first child node and stops
        // at the element named startTagName.
        reader.Read();
        this.ReadSettings(reader, startTagName);
        this.ExitNamespace();
    }
}
