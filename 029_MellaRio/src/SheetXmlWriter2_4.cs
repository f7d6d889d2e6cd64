/*
 * Writes one chart section as XML through an XmlTextWriter, using the class's chart field
 * throughout. WriteSheetProtection opens the outer element and may refresh the chart and reset
 * plot-area state. It then writes the anchor and routes each format in chart.Styles by its shape
 * type to one of the per-kind writers below. It also feeds every format to a CellFormatApplier,
 * whose flags then decide which border, workbook-info and protection records follow. Most per-kind
 * writers open an element, add attribute elements, write each chart cell whose value is that same
 * format object, add optional children, and finish with WriteColorElements2 before closing.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    private void WriteSheetProtection(XmlTextWriter writer)
    {
        // Every RecordTableEnumerator.b call in this method passes this same key.
        int stringKey = 12;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        // When this plot-area check is true, the chart is refreshed and the plot-area setters are
        // called with false. This happens before the queued value and the anchor below read the
        // plot area.
        if (chart.PlotArea.__nd4735e3a265e16eee03f5971())
        {
            chart.Refresh(false, false);
            chart.PlotArea.SetPrimary(false);
            chart.PlotArea.SetSecondary(false);
            chart.PlotArea.SetQueuedFlag(false);
            chart.PlotArea.SetUpdated(false);
            chart.PlotArea.IsFrozen(false);
        }

        // 24 is 8|16, so queued is false whenever both bits are set in Flags. For example, Flags =
        // 8 gives 8 & 24 = 8, so the plot-area checks decide. Flags = 31 gives 24, so queued is
        // false.
        bool queued = (chart.Flags & 24) != 24
            && chart.PlotArea.IsPrimary()
            && chart.PlotArea.IsSecondary()
            && chart.PlotArea.IsQueuedFlag();
        // The anchor is written from the plot area cast to LayerState, with the queued result and
        // the plot area's current frozen state.
        WriteAnchor(writer, (LayerState)chart.PlotArea, RecordTableEnumerator.b("", stringKey), false, queued, chart.PlotArea.IsFrozen());

        // The applier accumulates over all formats, and its flags are only read after the loop
        // finishes.
        CellFormatApplier applier = new CellFormatApplier();
        ContentList formats = chart.Styles;
        // The first matching test wins, so a kind that satisfies several predicates goes to the
        // earliest branch. A kind that matches none writes no element but still reaches
        // ApplyFormat.
        for (int index = 0; index < formats.Count; index++)
        {
            ChartFormat format = formats[index];
            TokenKind3 kind = format.GetShapeType();
            if (SegmentCollection2.IsSpacingKind(kind) || SegmentCollection2.IsHiddenKind(kind))
            {
                WriteErrorCell(writer, format);
            }
            else if (SegmentCollection2.IsFilterKind(kind))
            {
                WriteStyledCell(writer, format);
            }
            else if (kind == TokenKind3.Kind44 || kind == TokenKind3.Kind47
                || kind == TokenKind3.Kind45 || kind == TokenKind3.Kind48)
            {
                WriteBooleanCell(writer, format);
            }
            else if (kind == TokenKind3.Kind49 || kind == TokenKind3.Kind46)
            {
                WriteFormulaCell(writer, format);
            }
            else if (SegmentCollection2.IsDefaultKind(kind))
            {
                WriteTextFormat(writer, format);
            }
            else if (SegmentCollection2.IsLinkKind(kind))
            {
                WriteStringProperty(writer, format);
            }
            else if (SegmentCollection2.IsFormatKind(kind))
            {
                WriteNumericCell(writer, format);
            }
            else if (CellTokenMapper.akoe(kind))
            {
                WriteStringAttribute(writer, format);
            }
            else if (SegmentCollection2.IsPrintKind(kind))
            {
                WriteRangeElements(writer, format);
            }
            else if (SegmentCollection2.IsVisibleKind(kind))
            {
                WriteStyleRanges(writer, format);
            }
            else if (SegmentCollection2.IsHighKind(kind))
            {
                WriteColorElements(writer, format);
            }
            // This runs for every format, including those that no branch wrote.
            applier.ApplyFormat(format);
        }

        // Nothing in this block is written unless HasBorder is set. For top and bottom, IsItalic
        // takes precedence over IsLocked, and if neither is set no top/bottom record is written.
        if (applier.HasBorder)
        {
            if (applier.IsItalic)
            {
                // In the italic case, top and bottom are each written as a record in both orders,
                // with the last argument true.
                WriteCellRecord(writer, chart.TopBorder(), chart.BottomBorder(), applier.IsMerged, applier.IsWrapped, true);
                WriteCellRecord(writer, chart.BottomBorder(), chart.TopBorder(), applier.IsMerged, applier.IsWrapped, true);
            }
            else if (applier.IsLocked)
            {
                // In the locked case, a pair is written top-first, then a single record
                // bottom-first with false.
                WriteCellPair(writer, chart.TopBorder(), chart.BottomBorder(), applier.IsMerged, applier.IsWrapped);
                WriteCellRecord(writer, chart.BottomBorder(), chart.TopBorder(), applier.IsMerged, applier.IsWrapped, false);
            }

            // Left and right use the strikethrough and shrunk flags instead of merged and wrapped.
            // Underlined picks the two mirrored records; otherwise a pair plus one record is
            // written.
            if (applier.IsHidden)
            {
                if (applier.IsUnderlined)
                {
                    WriteCellRecord(writer, chart.RightBorder(), chart.LeftBorder(), applier.IsStrikethrough, applier.IsShrunk, true);
                    WriteCellRecord(writer, chart.LeftBorder(), chart.RightBorder(), applier.IsStrikethrough, applier.IsShrunk, true);
                }
                else
                {
                    WriteCellPair(writer, chart.RightBorder(), chart.LeftBorder(), applier.IsStrikethrough, applier.IsShrunk);
                    WriteCellRecord(writer, chart.LeftBorder(), chart.RightBorder(), applier.IsStrikethrough, applier.IsShrunk, false);
                }
            }

            // Workbook info is written only when both HasBorder and HasFill are set.
            if (applier.HasFill)
            {
                WriteWorkbookInfo(writer);
            }
        }

        if (chart.pso())
        {
            // The protection record depends only on chart.pso(), not on the applier.
            WriteProtectionRecord(writer);
        }
        // The extension link is written on every call, just before the element opened at the top
        // is closed.
        WriteExtensionLink(writer, chart.PlotArea.GetSubscription());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Handles the visible kinds. Cells match by reference, so a cell holding a separate but equal
    /// ChartFormat is skipped. The index passed on is the cell's position in chart.Cells().
    /// </summary>
    private void WriteStyleRanges(XmlTextWriter writer, ChartFormat format)
    {
        int stringKey = 7;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if (ReferenceEquals(cell.CellValue(), format))
            {
                WriteElement(writer, cell, index);
            }
        }

        // A resizable format adds one child that holds the extension link of its pattern.
        if (format.IsResizable())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            WriteExtensionLink(writer, format.GetPattern());
            writer.WriteEndElement();
        }

        // A flipped format adds a container holding an optional spacing attribute, then position
        // and size children, each written from the ysh() of a BookRecord.
        if (format.GetFlipped())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            // A spacing of 150 writes no attribute, while 120 writes "120" through
            // ToInvariantString.
            if (format.GetSpacing() != 150)
            {
                WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), CellTokenMapper.ToInvariantString(format.GetSpacing()));
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            BookRecord record = format.GetPosition();
            WriteExtensionLink(writer, record.ysh());
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            record = format.GetSize();
            WriteExtensionLink(writer, record.ysh());
            writer.WriteEndElement();
            // This closes the container opened for the flipped case.
            writer.WriteEndElement();
        }

        // Every per-kind writer here ends with this shared tail before closing its element.
        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Handles the print kinds. Zoom is written only when it is not 100, followed by flag-only
    /// attributes for tracking and for style info equal to Anchor2.Kind1.
    /// </summary>
    private void WriteRangeElements(XmlTextWriter writer, ChartFormat format)
    {
        int stringKey = 10;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if (ReferenceEquals(cell.CellValue(), format))
            {
                WriteElement(writer, cell, index);
            }
        }

        if (format.GetZoom() != 100)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), CellTokenMapper.ToInvariantString(format.GetZoom()));
        }
        if (format.GetTracking())
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        }
        if (format.GetStyleInfo() == Anchor2.Kind1)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        }

        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Handles the high kinds. Kind69 and Kind70 take the first start branch, and Kind72 and Kind70
    /// add an extra attribute, so Kind70 satisfies both tests.
    /// </summary>
    private void WriteColorElements(XmlTextWriter writer, ChartFormat format)
    {
        int stringKey = 11;
        if (format.GetShapeType() == TokenKind3.Kind69 || format.GetShapeType() == TokenKind3.Kind70)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        }

        if (format.GetShapeType() == TokenKind3.Kind72 || format.GetShapeType() == TokenKind3.Kind70)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        }

        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if (ReferenceEquals(cell.CellValue(), format))
            {
                WriteElement(writer, cell, index);
            }
        }

        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Handles the link kinds. The first attribute comes from ToResultString of the shape type, and
    /// the second is chosen by IsDirty.
    /// </summary>
    private void WriteStringProperty(XmlTextWriter writer, ChartFormat format)
    {
        int stringKey = 19;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        string resultText = CellTokenMapper.ToResultString(format.GetShapeType());
        WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), resultText);
        string stateText = format.IsDirty()
            ? RecordTableEnumerator.b("", stringKey)
            : RecordTableEnumerator.b("", stringKey);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), stateText);

        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if (ReferenceEquals(cell.CellValue(), format))
            {
                WriteElement(writer, cell, index);
            }
        }

        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Handles kinds accepted by CellTokenMapper.akoe, with the first attribute text taken from
    /// akng of the shape type.
    /// </summary>
    private void WriteStringAttribute(XmlTextWriter writer, ChartFormat format)
    {
        int stringKey = 4;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        string kindText = CellTokenMapper.akng(format.GetShapeType());
        WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), kindText);
        string stateText = format.IsDirty()
            ? RecordTableEnumerator.b("", stringKey)
            : RecordTableEnumerator.b("", stringKey);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), stateText);

        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if (ReferenceEquals(cell.CellValue(), format))
            {
                WriteElement(writer, cell, index);
            }
        }

        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }

    private void WriteTextFormat(XmlTextWriter writer, ChartFormat format)
    {
        int stringKey = 8;
        // isNumeric is kept because the zoom check near the end depends on it as well as on the
        // start element.
        bool isNumeric = SegmentCollection2.IsNumericCode(format.GetShapeType());
        if (isNumeric)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        }

        string keywordText = CellTokenMapper.GetKeywordText(format.GetShapeType());
        WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), keywordText);
        string stateText = format.IsDirty()
            ? RecordTableEnumerator.b("", stringKey)
            : RecordTableEnumerator.b("", stringKey);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), stateText);

        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if (ReferenceEquals(cell.CellValue(), format))
            {
                WriteElement(writer, cell, index);
            }
        }

        // A printable format adds one child that holds its texture extension link.
        if (format.GetPrintable())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            WriteExtensionLink(writer, format.GetTexture());
            writer.WriteEndElement();
        }

        // The zoom value comes from the chart, not the format. It is written only for numeric
        // codes when it is not 150, so a non-numeric format with a zoom of 200 writes nothing.
        if (isNumeric && chart.ZoomPercent != 150)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), CellTokenMapper.ToInvariantString(chart.ZoomPercent));
        }

        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }
}
