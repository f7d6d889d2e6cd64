/*
 * Writes the XML for a chart object in a sheet: one element holding the outer frame's position and
 * size, then a properties element holding text, inner-frame bounds, chart-kind content, items and
 * calculation settings. All output goes through the shared `writer` in start, attributes, end
 * order. WriteChartProperties calls WriteAxisScale, WriteTypeSpecificContent, WriteItems and
 * WriteCalculationProperties in a fixed order. Positions come from `cellContext` frames converted
 * by ToEmuX/ToEmuY, and several attribute values are looked up by key in `attributeValues`.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes nothing when the context has no frame; otherwise writes one element with the frame's
    /// alignment, left, top, a keyed attribute and, when positive, width and height.
    /// </summary>
    private void WriteChartElement()
    {
        int num = 11;
        if (!this.cellContext.HasFrame())
        {
            return;
        }
        // The element is opened before the try, so the WriteEndElement after the finally still
        // closes it when a frame accessor inside the try throws.
        this.writer.WriteStartElement(CellsColor.Decode("", num));
        try
        {
            if (this.cellContext.GetFrame() != null)
            {
                // A Custom alignment writes no alignment attribute; any other kind is formatted by
                // FormatBorderStyle.
                if (this.cellContext.GetFrame().GetAlignment() != AlignmentKind2.Custom)
                {
                    this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, this.FormatBorderStyle(this.cellContext.GetFrame().GetAlignment()));
                }
                // Left and top are converted by ToEmuX/ToEmuY, formatted, and followed by a
                // decoded suffix string.
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, NumberFormatter7.FormatValue(this.ToEmuX(this.cellContext.GetFrame().GetLeft())) + CellsColor.Decode("", num));
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, NumberFormatter7.FormatValue(this.ToEmuY(this.cellContext.GetFrame().GetTop())) + CellsColor.Decode("", num));
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, (string)this.attributeValues[this.cachedString10]);
                // Width is scaled against the chart area: an area width of 200 and a frame width
                // of 1000 give 200 * 1000 / 4000.0 = 50. A width of zero or less writes no
                // attribute; height below works the same way.
                if (this.cellContext.GetFrame().GetWidth() > 0)
                {
                    this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, NumberFormatter7.FormatValue(this.cellContext.GetChartArea().GetWidth() * this.cellContext.GetFrame().GetWidth() / 4000.0) + CellsColor.Decode("", num));
                }
                if (this.cellContext.GetFrame().GetHeight() > 0)
                {
                    this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, NumberFormatter7.FormatValue(this.cellContext.GetChartArea().GetHeight() * this.cellContext.GetFrame().GetHeight() / 4000.0) + CellsColor.Decode("", num));
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // Runs whether the try finishes or throws, and also when GetFrame() returned null, so
            // the context's updating flag is cleared on every path past the HasFrame check.
            this.cellContext.SetUpdating(false);
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Opens the properties element and writes attributes before any child content, because
    /// XmlWriter rejects attributes once a child element has been started.
    /// </summary>
    private void WriteChartProperties()
    {
        int num = 17;
        this.writer.WriteStartElement(CellsColor.Decode("", num));
        // The joined item text is written only when JoinItemTexts returns non-null.
        string text = this.JoinItemTexts(this.cellContext);
        if (text != null)
        {
            this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, text);
        }
        // Scale attributes are written when either frame exists, but WriteAxisScale itself writes
        // nothing without an inner frame.
        if (this.cellContext.GetInnerFrame() != null || this.cellContext.GetOuterFrame() != null)
        {
            this.WriteAxisScale();
        }
        // With hasSelection set, the inner frame must be non-null, since its text is read without
        // a check; null text skips this whole group of attributes.
        if (this.hasSelection)
        {
            string text2 = this.cellContext.GetInnerFrame().GetText();
            if (text2 != null)
            {
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, text2);
                // For chart kinds that IsSpecialChar accepts, three element-name attributes are
                // written before the four fixed ones.
                if (NumberFormatter7.IsSpecialChar(this.cellChar))
                {
                    this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, this.GetSheetElementName());
                    this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, this.GetStyleElementName());
                    this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, this.GetDefaultElementName());
                }
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, CellsColor.Decode("", num));
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, CellsColor.Decode("", num));
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, CellsColor.Decode("", num));
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, CellsColor.Decode("", num));
            }
        }
        // The keyed calculation attribute is the last attribute; the three calls after it write
        // child content.
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, (string)this.attributeValues[this.CalculationKey]);
        this.WriteTypeSpecificContent();
        this.WriteItems();
        this.WriteCalculationProperties();
        // For kinds accepted by IsPrefixOperator, each shape format is checked for both flags. An
        // outlined format gets a start-arrow tag (true) and an end-arrow tag (false), and a linked
        // one gets an optional outline tag, so one format can produce three tags.
        if (this.IsPrefixOperator(this.cellChar))
        {
            foreach (ShapeFormat format in this.cellContext.GetShapeFormats())
            {
                if (format.IsOutlined())
                {
                    this.WriteNamedTag(true, format.StartArrow());
                    this.WriteNamedTag(false, format.EndArrow());
                }
                if (format.IsLinked())
                {
                    this.WriteOptionalTag(format.Outline());
                }
            }
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a horizontal pair and then a vertical pair of attributes: an offset clamped at zero
    /// and a size grown by margins. Each margin is twice the absolute value of a `cellValues`
    /// entry: component 0 of entries 1 and 3 for x, and component 1 of entries 2 and 0 for y.
    /// </summary>
    private void WriteAxisScale()
    {
        int num = 12;
        if (this.cellContext.GetInnerFrame() == null)
        {
            return;
        }
        double left = this.ToEmuX(this.cellContext.GetInnerFrame().GetLeft());
        double size = this.ToEmuXChecked(this.cellContext.GetInnerFrame().GetWidth());
        double margin = 0.0;
        // Only the entry-1 margin moves the offset, because it is subtracted before the entry-3
        // margin is added. Example: left 10, cellValues[1][0] = -3, cellValues[3][0] = 5 gives
        // margin 6 and left 4, then margin 16.
        if (this.cellValues[1] != null)
        {
            margin += Math.Abs(this.cellValues[1][0]) * 2.0;
            left -= margin;
        }
        if (this.cellValues[3] != null)
        {
            margin += Math.Abs(this.cellValues[3][0]) * 2.0;
        }
        if (left < 0.0)
        {
            left = 0.0;
        }
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, NumberFormatter7.FormatValue(NumberFormatter7.ConvertValue(left)) + CellsColor.Decode("", num));
        // Size takes the full accumulated margin and is capped at maxBound. Continuing the
        // example, a width of 20 becomes 36 unless maxBound is smaller.
        size += margin;
        if (size > this.maxBound)
        {
            size = this.maxBound;
        }
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, NumberFormatter7.FormatValue(NumberFormatter7.ConvertValue(size)) + CellsColor.Decode("", num));
        // The vertical pass reuses the locals, so margin is reset to zero. Entry 2 shifts the top,
        // and the size is capped at `height` rather than maxBound.
        left = this.ToEmuY(this.cellContext.GetInnerFrame().GetTop());
        size = this.ToEmuYChecked(this.cellContext.GetInnerFrame().GetHeight());
        margin = 0.0;
        if (this.cellValues[2] != null)
        {
            margin += Math.Abs(this.cellValues[2][1]) * 2.0;
            left -= margin;
        }
        if (this.cellValues[0] != null)
        {
            margin += Math.Abs(this.cellValues[0][1]) * 2.0;
        }
        if (left < 0.0)
        {
            left = 0.0;
        }
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, NumberFormatter7.FormatValue(NumberFormatter7.ConvertValue(left)) + CellsColor.Decode("", num));
        size += margin;
        if (size > this.height)
        {
            size = this.height;
        }
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, NumberFormatter7.FormatValue(NumberFormatter7.ConvertValue(size)) + CellsColor.Decode("", num));
    }

    /// <summary>
    /// The eight pie, doughnut and pie-of-pie kinds get a series collection and a legend and return
    /// early. Every other kind writes the title, header, note, body and footer parts in that order,
    /// each under its own decoded element name.
    /// </summary>
    private void WriteTypeSpecificContent()
    {
        int num = 16;
        switch (this.cellChar)
        {
        case CellChar.Pie:
        case CellChar.PieExploded:
        case CellChar.Doughnut:
        case CellChar.DoughnutExploded:
        case CellChar.Pie3D:
        case CellChar.Pie3DExploded:
        case CellChar.PieOfPie:
        case CellChar.BarOfPie:
            this.WriteSeriesCollection();
            this.WriteLegendElement();
            return;
        }
        this.WriteNamedElement(this.cellContext.GetTitlePart(), CellsColor.Decode("", num));
        this.WriteNamedElement(this.cellContext.GetHeaderPart(), CellsColor.Decode("", num));
        this.WriteNamedElement(this.cellContext.GetNotePart(), CellsColor.Decode("", num));
        this.WriteNamedElement(this.cellContext.GetBodyPart(), CellsColor.Decode("", num));
        this.WriteNamedElement(this.cellContext.GetFooterPart(), CellsColor.Decode("", num));
    }

    /// <summary>
    /// Writes nothing when there are no series or when the title part is hidden; otherwise writes
    /// an element with two constant attributes and a keyed value.
    /// </summary>
    private void WriteSeriesCollection()
    {
        int num = 9;
        if (this.cellContext.GetSeries().Count < 1)
        {
            return;
        }
        if (!this.cellContext.GetTitlePart().IsVisible())
        {
            return;
        }
        this.writer.WriteStartElement(CellsColor.Decode("", num));
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, CellsColor.Decode("", num));
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, CellsColor.Decode("", num));
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, (string)this.attributeValues[this.ReturnKey]);
        if (this.cellContext.GetSeries().Count > 0)
        {
            // Only the first series' reference is used. A null or empty reference leaves the
            // element without a nested child; any other reference is written through
            // ParseSheetRange.
            string reference = this.cellContext.GetSeries().GetItem(0).GetReference();
            if (reference != null && reference != "")
            {
                this.writer.WriteStartElement(CellsColor.Decode("", num));
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, this.ParseSheetRange(reference));
                this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, (string)this.attributeValues[this.ReturnKey]);
                this.writer.WriteEndElement();
            }
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one empty element with two constant attributes and the value stored under RowKeyB. It
    /// is written for every pie-family kind, even when WriteSeriesCollection wrote nothing.
    /// </summary>
    private void WriteLegendElement()
    {
        int num = 13;
        this.writer.WriteStartElement(CellsColor.Decode("", num));
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, CellsColor.Decode("", num));
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, CellsColor.Decode("", num));
        this.writer.WriteAttributeString(CellsColor.Decode("", num), CellsColor.Decode("", num), null, (string)this.attributeValues[this.RowKeyB]);
        this.writer.WriteEndElement();
    }
}
