using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    private void WriteSheetProtection(XmlTextWriter writer)
    {
        int stringKey = 12;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        if (workbook.prv().__nd4735e3a265e16eee03f5971())
        {
            workbook.pqn(false, false);
            workbook.prv().SetPrimary(false);
            workbook.prv().SetSecondary(false);
            workbook.prv().SetQueuedFlag(false);
            workbook.prv().SetUpdated(false);
            workbook.prv().IsFrozen(false);
        }

        bool queued = (workbook.Flags() & 24) != 24
            && workbook.prv().IsPrimary()
            && workbook.prv().IsSecondary()
            && workbook.prv().IsQueuedFlag();
        WriteAnchor(writer, (LayerState)workbook.prv(), RecordTableEnumerator.b("", stringKey), false, queued, workbook.prv().IsFrozen());

        CellFormatApplier applier = new CellFormatApplier();
        ContentList formats = workbook.Styles;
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
            applier.ApplyFormat(format);
        }

        if (applier.HasBorder)
        {
            if (applier.IsItalic)
            {
                WriteCellRecord(writer, workbook.TopBorder(), workbook.BottomBorder(), applier.IsMerged, applier.IsWrapped, true);
                WriteCellRecord(writer, workbook.BottomBorder(), workbook.TopBorder(), applier.IsMerged, applier.IsWrapped, true);
            }
            else if (applier.IsLocked)
            {
                WriteCellPair(writer, workbook.TopBorder(), workbook.BottomBorder(), applier.IsMerged, applier.IsWrapped);
                WriteCellRecord(writer, workbook.BottomBorder(), workbook.TopBorder(), applier.IsMerged, applier.IsWrapped, false);
            }

            if (applier.IsHidden)
            {
                if (applier.IsUnderlined)
                {
                    WriteCellRecord(writer, workbook.RightBorder(), workbook.LeftBorder(), applier.IsStrikethrough, applier.IsShrunk, true);
                    WriteCellRecord(writer, workbook.LeftBorder(), workbook.RightBorder(), applier.IsStrikethrough, applier.IsShrunk, true);
                }
                else
                {
                    WriteCellPair(writer, workbook.RightBorder(), workbook.LeftBorder(), applier.IsStrikethrough, applier.IsShrunk);
                    WriteCellRecord(writer, workbook.LeftBorder(), workbook.RightBorder(), applier.IsStrikethrough, applier.IsShrunk, false);
                }
            }

            if (applier.HasFill)
            {
                WriteWorkbookInfo(writer);
            }
        }

        if (workbook.pso())
        {
            WriteProtectionRecord(writer);
        }
        WriteField(writer, workbook.prv().GetSubscription());
        writer.WriteEndElement();
    }

    private void WriteStyleRanges(XmlTextWriter writer, ChartFormat format)
    {
        int stringKey = 7;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        CellList cells = workbook.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if (ReferenceEquals(cell.CellValue(), format))
            {
                WriteElement(writer, cell, index);
            }
        }

        if (format.IsResizable())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            WriteField(writer, format.GetPattern());
            writer.WriteEndElement();
        }

        if (format.GetFlipped())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            if (format.GetSpacing() != 150)
            {
                WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), CellTokenMapper.ToInvariantString(format.GetSpacing()));
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            BookRecord record = format.GetPosition();
            WriteField(writer, record.ysh());
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            record = format.GetSize();
            WriteField(writer, record.ysh());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }

    private void WriteRangeElements(XmlTextWriter writer, ChartFormat format)
    {
        int stringKey = 10;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
        CellList cells = workbook.Cells();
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

        CellList cells = workbook.Cells();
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

        CellList cells = workbook.Cells();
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

        CellList cells = workbook.Cells();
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

        CellList cells = workbook.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if (ReferenceEquals(cell.CellValue(), format))
            {
                WriteElement(writer, cell, index);
            }
        }

        if (format.GetPrintable())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), null);
            WriteField(writer, format.GetTexture());
            writer.WriteEndElement();
        }

        if (isNumeric && workbook.ZoomPercent() != 150)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", stringKey), CellTokenMapper.ToInvariantString(workbook.ZoomPercent()));
        }

        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }
}
