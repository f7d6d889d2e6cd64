/*
 * Writes one chart format as an XML element in several variants, chosen by which method the caller
 * invokes. Each method opens an element and writes values through WriteAttributeElement. It then
 * scans the shared chart field's cell list and writes every cell whose value is that same format
 * object, together with the cell's position. Next it adds optional settings, most of them only
 * when they differ from a default, and closes its element. Element names come from
 * RecordTableEnumerator.b with a per-method key. Every start element is matched by an end element,
 * so the methods can be called one after another inside an already open parent.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    private void WriteNumericCell(XmlTextWriter writer, ChartFormat format)
    {
        // This one key is passed to every name lookup in the method.
        int key = 17;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        string value = format.IsDirty()
            ? RecordTableEnumerator.b("", key)
            : RecordTableEnumerator.b("", key);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), value);

        CellList cells = chart.Cells();
        // Cells are walked by position, so the index given to WriteElement is the cell's place in
        // the list. The cast to object forces a reference comparison, so only cells holding this
        // exact format instance match, never an equal copy.
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if ((object)cell.CellValue() == (object)format)
            {
                WriteElement(writer, cell, index);
            }
        }

        // A rotation of zero adds nothing, while a value such as 90 is written as its string form.
        if (format.GetRotation() != 0)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetRotation()));
        }
        // Tilt is written even when it is zero, unlike rotation.
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetTilt()));
        writer.WriteEndElement();
    }

    private void WriteFormulaCell(XmlTextWriter writer, ChartFormat format)
    {
        // Every name in this method is looked up with key 0.
        int key = 0;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        string value = format.GetShapeType() == TokenKind3.Kind49
            ? RecordTableEnumerator.b("", key)
            : RecordTableEnumerator.b("", key);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), value);
        value = format.IsDirty()
            ? RecordTableEnumerator.b("", key)
            : RecordTableEnumerator.b("", key);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), value);

        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if ((object)cell.CellValue() == (object)format)
            {
                WriteElement(writer, cell, index);
            }
        }

        // Spacing of 150 is left out. For example, 150 writes nothing, while 120 writes "120".
        if (format.GetSpacing() != 150)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetSpacing()));
        }
        // Colour scheme and scale are written only when auto-scale is off. The scale percent below
        // is written in either case.
        if (!format.GetAutoScale())
        {
            value = CellTokenMapper.ToInvariantString(format.GetColorScheme());
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), value);
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetScale()));
        }
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetScalePercent()));

        StyleSource2 shadow = format.GetShadow();
        // The nested element is emitted only when a shadow object exists. It is closed before the
        // outer element so the nesting stays balanced.
        if (shadow != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            WriteExtensionLink(writer, format.GetGradient());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteBooleanCell(XmlTextWriter writer, ChartFormat format)
    {
        int key = 1;
        // The shape type is read once and used to choose the start element.
        TokenKind3 shapeType = format.GetShapeType();
        if (shapeType == TokenKind3.Kind45 || shapeType == TokenKind3.Kind48)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        }
        string value = format.IsDirty()
            ? RecordTableEnumerator.b("", key)
            : RecordTableEnumerator.b("", key);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), value);

        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if ((object)cell.CellValue() == (object)format)
            {
                WriteElement(writer, cell, index);
            }
        }

        // As in the other variants, a zero rotation is omitted from the output.
        if (format.GetRotation() != 0)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetRotation()));
        }
        writer.WriteEndElement();
    }

    private void WriteStyledCell(XmlTextWriter writer, ChartFormat format)
    {
        int key = 3;
        // The start element differs for Kind43. The same Kind43 test later decides whether the
        // chart zoom is written.
        if (format.GetShapeType() != TokenKind3.Kind43)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        }
        // The symbol text is derived from the shape type and written as the first value.
        string value = CellTokenMapper.GetSymbolText(format.GetShapeType());
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), value);
        value = format.IsDirty()
            ? RecordTableEnumerator.b("", key)
            : RecordTableEnumerator.b("", key);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), value);

        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if ((object)cell.CellValue() == (object)format)
            {
                WriteElement(writer, cell, index);
            }
        }

        // Each of the next three flags adds its own nested element. The printable element wraps
        // the texture link and the resizable element wraps the pattern link.
        if (format.GetPrintable())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            WriteExtensionLink(writer, format.GetTexture());
            writer.WriteEndElement();
        }
        if (format.IsResizable())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            WriteExtensionLink(writer, format.GetPattern());
            writer.WriteEndElement();
        }
        // The flipped block opens a container, optionally writes spacing, then writes one child
        // with the position record's text and one with the size record's text. The final
        // EndElement closes the container after both children.
        if (format.GetFlipped())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            if (format.GetSpacing() != 150)
            {
                WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetSpacing()));
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            BookRecord record = format.GetPosition();
            WriteTextElement(writer, record.ysh());
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            record = format.GetSize();
            WriteTextElement(writer, record.ysh());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // Zoom comes from the shared chart rather than the format. It is written only for Kind43
        // shapes and only when it is not 150.
        if (format.GetShapeType() == TokenKind3.Kind43 && chart.ZoomPercent != 150)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(chart.ZoomPercent));
        }
        // The colour elements are written while the outer element is still open, so they nest
        // inside it.
        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }

    private void WriteErrorCell(XmlTextWriter writer, ChartFormat format)
    {
        int key = 11;
        // The numeric test is computed once. It then drives the start element, the zoom check and
        // the symbol lookup.
        bool isNumeric = SegmentCollection2.IsNumericCode(format.GetShapeType());
        if (!isNumeric)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        }
        string first, second;
        // Two strings are derived from the shape type and written in order, first then second.
        CellTokenMapper.ExpandTokenText(format.GetShapeType(), out first, out second);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), first);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), second);
        string value = format.IsDirty()
            ? RecordTableEnumerator.b("", key)
            : RecordTableEnumerator.b("", key);
        WriteAttributeElement(writer, RecordTableEnumerator.b("", key), value);

        CellList cells = chart.Cells();
        for (int index = 0; index < cells.Count; index++)
        {
            SheetCell cell = cells[index];
            if ((object)cell.CellValue() == (object)format)
            {
                WriteElement(writer, cell, index);
            }
        }

        // A horizontal offset of zero is omitted.
        if (format.GetOffsetX() != 0)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetOffsetX()));
        }
        if (format.GetSpacing() != 150)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(format.GetSpacing()));
        }
        // Zoom is written only for numeric shape types and only when it is not 150.
        if (isNumeric && chart.ZoomPercent != 150)
        {
            WriteAttributeElement(writer, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(chart.ZoomPercent));
        }
        if (isNumeric)
        {
            string symbol = CellTokenMapper.aknf(format.GetShapeType());
            // When aknf returns null for a shape type, nothing is added.
            if (symbol != null)
            {
                WriteAttributeElement(writer, RecordTableEnumerator.b("", key), symbol);
            }
        }

        StyleSource2 shadow = format.GetShadow();
        // The nested element needs both a locked format and a non-null shadow. If either is
        // missing, the element is skipped.
        if (format.GetLocked() && shadow != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            WriteExtensionLink(writer, format.GetGradient());
            writer.WriteEndElement();
        }
        // The colour elements come last, just before the outer element is closed.
        WriteColorElements2(writer, format);
        writer.WriteEndElement();
    }
}
