/*
 * Writes a section's layout settings as XML through the shared xmlWriter: columns, page size,
 * margins, page borders and page numbering. Each length is multiplied by 20 before writing, so 72
 * becomes 1440. WritePageBorders emits page size, margins, the border element, line numbering and
 * page numbering in that order, so callers get all of them from one call. Each method takes its
 * element and attribute names from BookmarkStart.b with its own key.
 */
using System;
using System.Drawing.Imaging;
using System.IO.Packaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using System.Xml;

internal partial class WordXmlWriter : IDisposable
{
    private void WriteColumns(Section section)
    {
        // Every element and attribute name in this method comes from BookmarkStart.b with this
        // key.
        int key = 14;
        ColumnCollection columns = section.Columns;
        // This element is always opened and closed, so a section with no columns still yields an
        // empty element.
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        if (columns.Count > 0)
        {
            XmlWriter writer = this.xmlWriter;
            string prefix = BookmarkStart.b("", key);
            string localName = BookmarkStart.b("", key);
            // The count attribute appears only when there is at least one column.
            int num = columns.Count;
            string str = num.ToString();
            writer.WriteAttributeString(prefix, localName, str);
        }
        if (section.PageSetup.ColumnsLineBetween)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        // The equal-width setting is read through the collection's owner section rather than the
        // section parameter.
        if (columns.OwnerSection.PageSetup.EqualColumnWidth)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            // This guard keeps columns[0] from failing on an empty collection; only the first
            // column's space is written, as one shared spacing.
            if (columns.Count > 0)
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.ToRoundedString(columns[0].Space * 20f));
        }
        else if (columns.Count > 0)
        {
            // This attribute must come before the per-column child elements, because attributes
            // written after a child would attach to that child.
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            foreach (Column column in columns)
            {
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                // For example, a width of 100 and a space of 12 become 2000 and 240 after scaling
                // and rounding.
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.ToRoundedString(column.Width * 20f));
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.ToRoundedString(column.Space * 20f));
                this.xmlWriter.WriteEndElement();
            }
        }
        this.xmlWriter.WriteEndElement();
    }

    private void WritePageBorders(PageSetup pageSetup)
    {
        int key = 13;
        // Size and margins are written as sibling elements ahead of the border element, so their
        // output order follows this call order.
        this.WritePageSize(pageSetup);
        this.WriteMargins(pageSetup);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        // Each of the three flag attributes is written only for its listed case; otherwise the
        // attribute is left out.
        if (pageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.PageEdge)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        if (pageSetup.PageBordersApplyType == PageBordersApplyType.FirstPage)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        if (!pageSetup.IsFrontPageBorder)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        // The border children are written inside the open element before it is closed.
        this.WriteBorders(pageSetup.Borders, 8);
        this.xmlWriter.WriteEndElement();
        this.WriteLineNumbering(pageSetup);
        this.WritePageNumbering(pageSetup);
    }

    /// <summary>
    /// The size argument applies only to the four outer edges; inner and diagonal borders always
    /// use 8.
    /// </summary>
    private void WriteBorders(Borders borders, int size)
    {
        int key = 11;
        this.WriteBorder(borders.Top, BookmarkStart.b("", key), size);
        this.WriteBorder(borders.Left, BookmarkStart.b("", key), size);
        this.WriteBorder(borders.Bottom, BookmarkStart.b("", key), size);
        this.WriteBorder(borders.Right, BookmarkStart.b("", key), size);
        this.WriteBorder(borders.Horizontal, BookmarkStart.b("", key), 8);
        this.WriteBorder(borders.Vertical, BookmarkStart.b("", key), 8);
        this.WriteBorder(borders.DiagonalDown, BookmarkStart.b("", key), 8);
        this.WriteBorder(borders.DiagonalUp, BookmarkStart.b("", key), 8);
    }

    private void WriteMargins(PageSetup pageSetup)
    {
        int key = 0;
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        // Math.Round uses banker's rounding here, so a margin of 0.125 gives 2.5, which becomes 2,
        // not 3.
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ((int)Math.Round((double)(pageSetup.Margins.Top * 20f))).ToString());
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ((int)Math.Round((double)(pageSetup.Margins.Right * 20f))).ToString());
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ((int)Math.Round((double)(pageSetup.Margins.Bottom * 20f))).ToString());
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ((int)Math.Round((double)(pageSetup.Margins.Left * 20f))).ToString());
        // A negative footer or header distance leaves its attribute out entirely.
        if (pageSetup.FooterDistance >= 0f)
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.ToRoundedString(pageSetup.FooterDistance * 20f));
        if (pageSetup.HeaderDistance >= 0f)
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.ToRoundedString(pageSetup.HeaderDistance * 20f));
        // The gutter is always written, even when it is zero.
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ((int)Math.Round((double)(pageSetup.Margins.Gutter * 20f))).ToString());
        this.xmlWriter.WriteEndElement();
    }

    private void WritePageSize(PageSetup pageSetup)
    {
        int key = 1;
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.ToRoundedString(pageSetup.PageSize.Width * 20f));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.ToRoundedString(pageSetup.PageSize.Height * 20f));
        // Width and height are written as stored; landscape adds only a flag and does not swap
        // them.
        if (pageSetup.Orientation == PageOrientation.Landscape)
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteEndElement();
    }

    private void WritePageNumbering(PageSetup pageSetup)
    {
        int key = 1;
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), this.GetPageNumberFormat(pageSetup.PageNumberStyle));
        // The starting number is written only when numbering restarts; otherwise only the format
        // attribute appears.
        if (pageSetup.RestartPageNumbering)
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), pageSetup.PageStartingNumber.ToString());
        this.xmlWriter.WriteEndElement();
    }
}
