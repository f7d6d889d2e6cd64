/*
 * Writes a section's layout settings to XML through the shared xmlWriter field: the document grid,
 * form protection, text direction, columns, and page setup with its borders. Most methods write
 * their element only when a setting is present or differs from its default. Lengths are scaled by
 * 20 before they are written. WritePageSetup writes its parts in a fixed order: page size,
 * margins, the border container, line numbering, then page numbering.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteDocGrid(Section section)
    {
        // A line pitch of zero or below writes no grid element at all.
        if (section.PageSetup.LinePitch > 0F)
        {
            xmlWriter.WriteStartElement("", "");
            GridPitchType pitchType = section.PageSetup.PitchType;
            // A pitch type outside these three cases writes no type attribute, but the element
            // still carries the pitch.
            switch (pitchType)
            {
                case GridPitchType.CharsAndLine:
                    xmlWriter.WriteAttributeString("", "", "");
                    break;
                case GridPitchType.LinesOnly:
                    xmlWriter.WriteAttributeString("", "", "");
                    break;
                case GridPitchType.SnapToChars:
                    xmlWriter.WriteAttributeString("", "", "");
                    break;
            }
            // Scaled by 20 and rounded, so a pitch of 18 becomes 360 and a pitch of 12.35 becomes
            // 247.
            ushort linePitch = (ushort)Math.Round(section.PageSetup.LinePitch * 20F);
            xmlWriter.WriteAttributeString("", "", linePitch.ToString());
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteProtection(Section section)
    {
        // The element is written only when ProtectForm is false, and nothing is written when it is
        // true.
        if (!section.ProtectForm)
        {
            xmlWriter.WriteStartElement("", "", "");
            xmlWriter.WriteAttributeString("", "", "", "");
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteTextDirection(Section section)
    {
        // The default direction writes nothing. Any other value without a matching case writes an
        // empty element.
        if (section.TextDirection != default(TextDirection))
        {
            xmlWriter.WriteStartElement("", "", "");
            TextDirection textDirection = section.TextDirection;
            switch (textDirection)
            {
                case TextDirection.TopToBottom:
                    xmlWriter.WriteAttributeString("", "", "");
                    break;
                case TextDirection.LeftToRightRotated:
                    xmlWriter.WriteAttributeString("", "", "");
                    break;
                case TextDirection.TopToBottomRotated:
                    xmlWriter.WriteAttributeString("", "", "");
                    break;
                case TextDirection.RightToLeft:
                    xmlWriter.WriteAttributeString("", "", "");
                    break;
                case TextDirection.RightToLeftRotated:
                    xmlWriter.WriteAttributeString("", "", "");
                    break;
            }
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteColumns(Section section)
    {
        ColumnCollection columns = section.Columns;
        xmlWriter.WriteStartElement("", "");
        // An empty collection leaves out the count attribute.
        if (columns.Count > 0)
        {
            xmlWriter.WriteAttributeString("", "", columns.Count.ToString());
        }
        if (section.PageSetup.ColumnsLineBetween)
        {
            xmlWriter.WriteAttributeString("", "", "");
        }
        // The equal-width flag is read through the columns' owner section rather than the section
        // argument. In that mode only the first column's spacing is written.
        if (columns.OwnerSection.PageSetup.EqualColumnWidth)
        {
            xmlWriter.WriteAttributeString("", "", "");
            if (columns.Count > 0)
            {
                xmlWriter.WriteAttributeString("", "", FloatToRoundedString(columns[0].Space * 20F));
            }
        }
        else if (columns.Count > 0)
        {
            xmlWriter.WriteAttributeString("", "", "");
            // With unequal widths, each column gets a child element holding its width and spacing,
            // each scaled by 20. A width of 150 is written as 3000.
            foreach (Column column in columns)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteAttributeString("", "", FloatToRoundedString(column.Width * 20F));
                xmlWriter.WriteAttributeString("", "", FloatToRoundedString(column.Space * 20F));
                xmlWriter.WriteEndElement();
            }
        }
        xmlWriter.WriteEndElement();
    }

    private void WritePageSetup(PageSetup pageSetup)
    {
        WritePageSize(pageSetup);
        WritePageMargins(pageSetup);
        // The attributes must come before WriteBorders, because XmlWriter rejects attributes once
        // child elements have started.
        xmlWriter.WriteStartElement("", "");
        if (pageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.PageEdge)
        {
            xmlWriter.WriteAttributeString("", "", "");
        }
        if (pageSetup.PageBordersApplyType == PageBordersApplyType.FirstPage)
        {
            xmlWriter.WriteAttributeString("", "", "");
        }
        if (!pageSetup.IsFrontPageBorder)
        {
            xmlWriter.WriteAttributeString("", "", "");
        }
        WriteBorders(pageSetup.Borders, 8);
        xmlWriter.WriteEndElement();
        WriteLineNumbering(pageSetup);
        WritePageNumbering(pageSetup);
    }

    /// <summary>
    /// Only the four outer sides use the caller's width. The inner and diagonal borders always use
    /// 8.
    /// </summary>
    private void WriteBorders(Borders borders, int width)
    {
        WriteBorder(borders.Top, "", width);
        WriteBorder(borders.Left, "", width);
        WriteBorder(borders.Bottom, "", width);
        WriteBorder(borders.Right, "", width);
        WriteBorder(borders.Horizontal, "", 8);
        WriteBorder(borders.Vertical, "", 8);
        WriteBorder(borders.DiagonalDown, "", 8);
        WriteBorder(borders.DiagonalUp, "", 8);
    }
}
