internal partial class Styles : System.IDisposable {

    /// <summary>
    /// Writes the table-level properties of a table style row format as one w:tblPr element. The
    /// element is opened and closed even when no key has a value, so an empty tblPr can appear.
    /// Each child element is written only when HasValue reports its key, and shading is appended
    /// last through WriteRowBorders.
    /// </summary>
    private void WriteRowProperties(TableStyleRowFormat format)
    {
        WelriTec.Documents.RowAlignment align = default(WelriTec.Documents.RowAlignment);
        xmlWriter.WriteStartElement("tblPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        // The row and column band sizes are written only when the format belongs to a
        // ConditionalFormatSet. For any other owner these keys are ignored, even if they are set.
        if (format.OwnerBase is ConditionalFormatSet)
        {
            if (format.HasValue(5))
            {
                xmlWriter.WriteStartElement("tblStyleRowBandSize", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", format.GetRowBandSize().ToString());
                xmlWriter.WriteEndElement();
            }
        }
        if (format.OwnerBase is ConditionalFormatSet)
        {
            if (format.HasValue(4))
            {
                xmlWriter.WriteStartElement("tblStyleColBandSize", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", format.GetColumnBandSize().ToString());
                xmlWriter.WriteEndElement();
            }
        }
        if (format.HasValue(105))
        {
            xmlWriter.WriteStartElement("jc", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            align = format.GetAlignment();
            // Only Center and Right map to their own values. Every other alignment, including Left
            // and any unnamed enum value, is written as "left".
            switch (align)
            {
                case WelriTec.Documents.RowAlignment.Center:
                    xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "center");
                    break;
                case WelriTec.Documents.RowAlignment.Right:
                    xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "right");
                    break;
                default:
                    xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "left");
                    break;
            }
            xmlWriter.WriteEndElement();
        }
        if (format.HasValue(52))
        {
            xmlWriter.WriteStartElement("tblCellSpacing", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            // The spacing is multiplied by 20 and written with type dxa, the WordprocessingML unit
            // of twentieths of a point. A spacing of 1.5 becomes 30 before FormatWholeNumber
            // formats it.
            xmlWriter.WriteAttributeString("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", FormatWholeNumber(format.GetCellSpacing() * 20f));
            xmlWriter.WriteAttributeString("type", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "dxa");
            xmlWriter.WriteEndElement();
        }
        if (format.HasValue(53))
        {
            xmlWriter.WriteStartElement("tblInd", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            // The left indent uses the same conversion as the cell spacing: an indent of 18
            // becomes 360 dxa.
            xmlWriter.WriteAttributeString("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", FormatWholeNumber(format.GetLeftIndent() * 20f));
            xmlWriter.WriteAttributeString("type", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "dxa");
            xmlWriter.WriteEndElement();
        }
        // Borders need both a non-default border set and a value for key 1. A default border set
        // is skipped even when the key is present.
        if (!format.GetBorders().IsDefault && format.HasValue(1))
        {
            xmlWriter.WriteStartElement("tblBorders", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            WriteBorders(format.GetBorders(), 8);
            xmlWriter.WriteEndElement();
        }
        // Cell margins follow the same double check, using key 3 and the padding values.
        if (!format.GetPaddings().IsDefault && format.HasValue(3))
        {
            xmlWriter.WriteStartElement("tblCellMar", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            WritePaddingValues(format.GetPaddings());
            xmlWriter.WriteEndElement();
        }
        // Shading is written inside tblPr, after the margins, and only if one of its keys has a
        // value.
        WriteRowBorders(format);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes a w:shd element for a cell format when any of keys 4, 5 or 7 has a value; otherwise
    /// nothing is emitted. The val attribute always carries the texture name, while color and fill
    /// are optional.
    /// </summary>
    private void WriteCellBorders(TableStyleCellFormat format)
    {
        if (!format.HasValue(4) && !format.HasValue(5) && !format.HasValue(7))
        {
            return;
        }
        xmlWriter.WriteStartElement("shd", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        string texture = GetTextureName(format.GetTextureStyle());
        xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", texture);
        // A non-empty fore color is written as hex. An empty one becomes "auto" only if key 5 is
        // present; otherwise the color attribute is left out. The fill attribute below follows the
        // same rule with key 4.
        if (format.GetForeColor() != System.Drawing.Color.Empty)
        {
            xmlWriter.WriteAttributeString("color", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", ColorToHexString(format.GetForeColor()));
        }
        else if (format.HasKey(5))
        {
            xmlWriter.WriteAttributeString("color", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "auto");
        }
        if (format.GetBackColor() != System.Drawing.Color.Empty)
        {
            xmlWriter.WriteAttributeString("fill", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", ColorToHexString(format.GetBackColor()));
        }
        else if (format.HasKey(4))
        {
            xmlWriter.WriteAttributeString("fill", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "auto");
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// This is the row counterpart of WriteCellBorders, with the same w:shd layout but gated on
    /// keys 108, 110 and 111. Key 111 controls the "auto" color fallback and key 108 the "auto"
    /// fill fallback.
    /// </summary>
    private void WriteRowBorders(TableStyleRowFormat format)
    {
        if (!format.HasValue(108) && !format.HasValue(111) && !format.HasValue(110))
        {
            return;
        }
        xmlWriter.WriteStartElement("shd", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        string texture = GetTextureName(format.GetTextureStyle());
        xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", texture);
        if (format.GetForeColor() != System.Drawing.Color.Empty)
        {
            xmlWriter.WriteAttributeString("color", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", ColorToHexString(format.GetForeColor()));
        }
        else if (format.HasKey(111))
        {
            xmlWriter.WriteAttributeString("color", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "auto");
        }
        if (format.GetBackColor() != System.Drawing.Color.Empty)
        {
            xmlWriter.WriteAttributeString("fill", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", ColorToHexString(format.GetBackColor()));
        }
        else if (format.HasKey(108))
        {
            xmlWriter.WriteAttributeString("fill", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "auto");
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Emits latent style definitions from whichever source the document holds. The LatentStyles
    /// object takes priority, and LatentStyles2010 is used only when it is null. With both null,
    /// nothing is written.
    /// </summary>
    private void WriteLatentStyles()
    {
        if (document.LatentStyles != null)
        {
            document.LatentStyles.WriteTo(xmlWriter);
            // Returning here keeps both sources from being written, which would produce two latent
            // style blocks.
            return;
        }
        if (document.LatentStyles2010 != null)
        {
            var reader = CreateReader(document.LatentStyles2010);
            // WriteNode copies the reader's current node and its children into the output. Passing
            // false means default attributes from a schema or DTD are not added.
            xmlWriter.WriteNode(reader, false);
        }
    }
}
