/*
 * Writes spreadsheet shapes as drawing XML through an XmlWriter. The shape entry point checks its
 * arguments and sends relative shapes to WriteAnchors. For other shapes it writes a start cell
 * anchor, then either a size element (when the client anchor is hidden) or a second cell anchor,
 * and finally copies the shape's stored XML stream after renaming the element that matches the
 * shape ID. WriteCellAnchor picks a unit system by sheet type: WriteWorksheetAnchor converts
 * record offsets to EMU, and WriteChartAnchor writes thousandths. The remaining helpers write
 * transforms, non-visual properties with ids drawn from the package, preset geometry, fill, and
 * line formatting with dashes and arrowheads.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlWriter3 : ShapeXmlWriter
{
    /// <summary>
    /// Writes one shape as an anchor element. A null writer, shape or part writer throws. A missing
    /// or zero-length XmlDataStream returns before any element is opened, so the writer is never
    /// left with an unclosed anchor.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter partWriter, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (partWriter == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        // Relative shapes take the two-cell path in WriteAnchors, which copies the stream
        // unchanged and skips the ID-based rename below.
        if (shape.IsRelative)
        {
            WriteAnchors(writer, shape, partWriter, relations);
            return;
        }
        Stream dataStream = shape.XmlDataStream;
        if (dataStream == null)
        {
            return;
        }
        if (dataStream.Length <= 0)
        {
            return;
        }
        ClientAnchorRecord anchor = shape.ClientAnchor;
        // The hidden state of the client anchor chooses both the outer element and, further down,
        // whether the far corner is written as a size or as a cell anchor.
        if (anchor.IsHidden())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        }
        // The top-left corner comes from LeftColumn and TopRow together with their record offsets.
        WriteCellAnchor(writer, RecordTableEnumerator.b("", 13), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 13));
        if (anchor.IsHidden())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
            // Width and height go through UnitConverter.tcj with MeasureUnits.EMU, and the int
            // cast truncates rather than rounds, so 12.7 becomes 12 and -12.7 becomes -12.
            int size = (int)UnitConverter.tcj(shape.Width, MeasureUnits.EMU);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), size.ToString());
            size = (int)UnitConverter.tcj(shape.Height, MeasureUnits.EMU);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), size.ToString());
            writer.WriteEndElement();
        }
        else
        {
            // When the anchor is not hidden, the far corner is a second cell anchor built from
            // RightColumn and BottomRow with their offsets.
            WriteCellAnchor(writer, RecordTableEnumerator.b("", 13), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, RecordTableEnumerator.b("", 13));
        }
        // The position is reset to 0 so the reader starts at the first byte, wherever earlier
        // reads left the stream.
        dataStream.Position = 0;
        XmlReader reader = UtilityMethods.baia(dataStream);
        XmlDocument document = new XmlDocument();
        bool matched = false;
        // The whole fragment is loaded into a DOM so attributes can be edited before the content
        // is copied into the output.
        document.Load(reader);
        XmlNodeList nodes = document.GetElementsByTagName(RecordTableEnumerator.b("", 13));
        // Each element with the looked-up tag is scanned in two passes. The first pass looks for
        // an attribute whose name matches and whose value equals the shape ID as a decimal string.
        // If one is found, the second pass sets the first attribute with the other looked-up name
        // to shape.Name and then stops. Both comparisons are ordinal and case-sensitive.
        for (int nodeIndex = 0; nodeIndex < nodes.Count; nodeIndex++)
        {
            // Elements without attributes can't hold the ID, so they are skipped before either
            // pass.
            if (nodes[nodeIndex].Attributes.Count <= 0)
            {
                continue;
            }
            for (int attributeIndex = 0; attributeIndex < nodes[nodeIndex].Attributes.Count; attributeIndex++)
            {
                XmlAttribute attribute = nodes[nodeIndex].Attributes[attributeIndex];
                if (attribute.Name == RecordTableEnumerator.b("", 13) && attribute.Value == shape.ID.ToString())
                {
                    matched = true;
                }
            }
            if (!matched)
            {
                continue;
            }
            for (int attributeIndex = 0; attributeIndex < nodes[nodeIndex].Attributes.Count; attributeIndex++)
            {
                XmlAttribute attribute = nodes[nodeIndex].Attributes[attributeIndex];
                if (attribute.Name == RecordTableEnumerator.b("", 13))
                {
                    attribute.Value = shape.Name;
                    break;
                }
            }
        }
        // The edited document is saved into memory and read back through UtilityMethods.baia,
        // because WriteNode copies from a reader rather than from a DOM.
        MemoryStream buffer = new MemoryStream();
        document.Save(buffer);
        buffer.Position = 0;
        XmlReader updatedReader = UtilityMethods.baia(buffer);
        if (updatedReader != null)
        {
            // Passing false for defattr means default attributes that come from a DTD or schema
            // are not copied, only attributes that are present in the data.
            writer.WriteNode(updatedReader, false);
        }
        else
        {
            writer.WriteNode(reader, false);
        }
        // An empty element is appended after the shape content, and the outer anchor element is
        // then closed, in that order.
        writer.WriteElementString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a two-cell anchor using a single namespace string for the outer element and both
    /// corners. The shape's XML stream is copied verbatim, with no renaming. The null checks and
    /// the empty-stream early return behave as in the shape entry point.
    /// </summary>
    public void WriteAnchors(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter partWriter, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (partWriter == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        Stream dataStream = shape.XmlDataStream;
        if (dataStream == null)
        {
            return;
        }
        if (dataStream.Length <= 0)
        {
            return;
        }
        string ns = RecordTableEnumerator.b("", 18);
        writer.WriteStartElement(RecordTableEnumerator.b("", 18), ns);
        WriteCellAnchor(writer, RecordTableEnumerator.b("", 18), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, ns);
        WriteCellAnchor(writer, RecordTableEnumerator.b("", 18), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, ns);
        dataStream.Position = 0;
        XmlReader reader = UtilityMethods.baia(dataStream);
        writer.WriteNode(reader, false);
        writer.WriteElementString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), string.Empty);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Only the shape overload is supported; this overload always throws, whatever the type.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, Type type)
    {
        throw new Exception(RecordTableEnumerator.b("", 16));
    }

    /// <summary>
    /// Makes a three-way choice. A shape that doesn't move with cells gets the first value. A shape
    /// that moves but doesn't resize gets the second. A shape that both moves and resizes gets the
    /// third. IsSizeWithCell is therefore read only when IsMoveWithCell is true.
    /// </summary>
    public static string GetEditAs(XlsShape shape)
    {
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (!shape.IsMoveWithCell)
        {
            return RecordTableEnumerator.b("", 1);
        }
        if (!shape.IsSizeWithCell)
        {
            return RecordTableEnumerator.b("", 1);
        }
        return RecordTableEnumerator.b("", 1);
    }

    /// <summary>
    /// The runtime type of sheet decides the unit system. A null sheet fails the XlsWorksheet test
    /// and goes to WriteChartAnchor, which never uses the sheet. A null or empty element name
    /// throws ArgumentOutOfRangeException, not ArgumentNullException.
    /// </summary>
    internal void WriteCellAnchor(XmlWriter writer, string elementName, int column, int columnOffset, int row, int rowOffset, XlsWorksheetBase sheet, string ns)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (elementName == null)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
        }
        if (elementName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
        }
        if (sheet is XlsWorksheet)
        {
            WriteWorksheetAnchor(writer, elementName, column, columnOffset, row, rowOffset, sheet, ns);
        }
        else
        {
            WriteChartAnchor(writer, elementName, column, row, ns);
        }
    }

    /// <summary>
    /// Offsets are stored as fractions of the cell's pixel size: columns in 1/1024 of the column
    /// width and rows in 1/256 of the row height. Each fraction is turned into pixels, passed
    /// through UnitConverter.tcj with MeasureUnits.EMU, and rounded.
    /// </summary>
    private void WriteWorksheetAnchor(XmlWriter writer, string elementName, int column, int columnOffset, int row, int rowOffset, XlsWorksheetBase sheet, string ns)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (elementName == null)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
        }
        if (elementName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
        }
        XlsWorksheet worksheet = sheet as XlsWorksheet;
        // If sheet isn't an XlsWorksheet, both sizes fall back to 1 pixel. The offset then becomes
        // a fraction of a single pixel.
        int columnWidth = worksheet != null ? worksheet.GetColumnWidthPixels(column) : 1;
        double columnOffsetEmu = columnWidth;
        // Worked example: a 64-pixel column with offset 512 gives 64 * 512 / 1024 = 32 pixels. The
        // double divisor keeps fractions, so offset 100 gives 6.25 pixels instead of 6.
        columnOffsetEmu = columnOffsetEmu * columnOffset / 1024d;
        columnOffsetEmu = Math.Round(UnitConverter.tcj(columnOffsetEmu, MeasureUnits.EMU));
        // The decrement comes after the width lookup. Sizes are therefore read with the incoming
        // index, while the written index is one lower; for example, column 3 is written as 2.
        column--;
        int rowHeight = worksheet != null ? worksheet.GetRowHeightPixels(row) : 1;
        double rowOffsetEmu = rowHeight;
        // A row offset of 128 on a 20-pixel row gives 20 * 128 / 256 = 10 pixels before
        // conversion.
        rowOffsetEmu = rowOffsetEmu * rowOffset / 256d;
        rowOffsetEmu = Math.Round(UnitConverter.tcj(rowOffsetEmu, MeasureUnits.EMU));
        row--;
        writer.WriteStartElement(elementName, ns);
        // Four child elements are written in order: column, column offset, row, row offset. The
        // offsets are already rounded, so the int casts drop no fraction.
        writer.WriteElementString(RecordTableEnumerator.b("", 9), ns, column.ToString());
        writer.WriteElementString(RecordTableEnumerator.b("", 9), ns, ((int)columnOffsetEmu).ToString());
        writer.WriteElementString(RecordTableEnumerator.b("", 9), ns, row.ToString());
        writer.WriteElementString(RecordTableEnumerator.b("", 9), ns, ((int)rowOffsetEmu).ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Used for non-worksheet sheets. Only x and y are written, each as thousandths; the cell
    /// offsets passed to WriteCellAnchor are ignored on this path.
    /// </summary>
    private void WriteChartAnchor(XmlWriter writer, string elementName, int x, int y, string ns)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (elementName == null)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
        }
        if (elementName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));
        }
        writer.WriteStartElement(elementName, ns);
        string value = ToRelativeString(x);
        writer.WriteElementString(RecordTableEnumerator.b("", 5), ns, value);
        value = ToRelativeString(y);
        writer.WriteElementString(RecordTableEnumerator.b("", 5), ns, value);
        writer.WriteEndElement();
    }

    private string ToRelativeString(int value)
    {
        // Dividing by 1000d keeps fractions, and XmlConvert formats without reference to culture,
        // so 250 becomes "0.25", 1500 becomes "1.5" and 0 becomes "0".
        return XmlConvert.ToString(value / 1000d);
    }

    /// <summary>
    /// transformName and pointName are passed as the namespace argument of WriteStartElement, so
    /// they set namespaces, not local names. The first child element carries x and y, and the
    /// second carries width and height. All four are written as raw integers with no unit
    /// conversion.
    /// </summary>
    public static void WriteTransform(XmlWriter writer, string transformName, string pointName, int x, int y, int width, int height)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), transformName);
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), pointName);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), x.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), y.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), pointName);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), width.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), height.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same layout as the public overload, plus a rotation attribute on the outer element when
    /// shape.Rotation is non-zero. The rotation is multiplied by 60000, so 90 becomes 5400000.
    /// </summary>
    internal static void WriteTransform(XmlWriter writer, string transformName, string pointName, int x, int y, int width, int height, IShape shape)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), transformName);
        if (shape.Rotation != 0)
        {
            int rotation = shape.Rotation * 60000;
            writer.WriteAttributeString(RecordTableEnumerator.b("", 12), rotation.ToString());
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), pointName);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), x.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), y.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 12), pointName);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), width.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), height.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// The id is the value of package.aiun plus one, and that same value is then passed to
    /// package.aiuo. The same id serves as the id attribute and, when the shape has no name, as the
    /// suffix of the fallback name.
    /// </summary>
    protected void WriteNonVisualProperties(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter partWriter, string ns)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 8), ns);
        AnchorInfo package = partWriter.Package;
        int id = package.aiun() + 1;
        package.aiuo(id);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 8), id.ToString());
        string name = shape.Name;
        // A null or empty name is replaced by the looked-up prefix with the id appended; for id 7,
        // "7" is added to the prefix.
        if (name != null && name.Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), name);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8) + id.ToString());
        }
        string alternativeText = shape.AlternativeText;
        // The alternative-text attribute is written only when the text is non-empty. The hidden
        // flag is written only when the shape is not visible, so visible shapes rely on the
        // attribute being absent.
        if (alternativeText != null && alternativeText.Length > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), alternativeText);
        }
        if (!shape.Visible)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        }
        // For hyperlink shapes, shape.ImageRelation is added to partWriter.ShapeRelations. The id
        // returned by that call is then written as a namespaced attribute on a child element.
        if (shape.IsHyperlink)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            string relationId = partWriter.ShapeRelations.Add(shape.ImageRelation);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), relationId);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// An oval gets one preset value and every other shape type gets the other. An empty child
    /// element follows inside the geometry element.
    /// </summary>
    protected void WritePresetGeometry(XmlWriter writer, ExcelShapeType shapeType)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        if (shapeType == ExcelShapeType.Oval)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Fill is written only when HasFill is true, and it is cast to ChartFill, so any other fill
    /// type fails the cast. Line formatting needs both HasLineFormat and a visible line. The
    /// workbook handed to WriteLineFormat is package.aiub cast to IWorkbook.
    /// </summary>
    protected void WriteFillAndLine(XmlWriter writer, XlsShape shape, AnchorInfo package, RelationsCollection relations)
    {
        if (shape.HasFill)
        {
            ChartFill fill = (ChartFill)shape.Fill;
            ChartXmlHelper.awqz(writer, fill, package, relations);
        }
        if (shape.HasLineFormat && shape.Line.Visible)
        {
            IShapeLineFormat line = shape.Line;
            WriteLineFormat(writer, line, (IWorkbook)package.aiub());
        }
    }

    protected void WriteLineFormat(XmlWriter writer, IShapeLineFormat line, IWorkbook workbook)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        // A non-zero weight is converted from points to EMU at 12700 per point and truncated, so
        // 0.75 becomes 9525. A negative weight also takes this branch. A weight of exactly zero
        // writes "0" plus an empty child element instead.
        if (line.Weight != 0d)
        {
            int width = (int)(line.Weight * 12700d);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), width.ToString());
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), line.Weight.ToString());
            writer.WriteStartElement(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            writer.WriteEndElement();
        }
        // The style is cast to XLSXShapeLineStyle and written via ToString, so the enum member
        // name itself becomes the attribute value. Single style is left out.
        XLSXShapeLineStyle lineStyle = (XLSXShapeLineStyle)line.Style;
        if (lineStyle != XLSXShapeLineStyle.sng)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), lineStyle.ToString());
        }
        // Colour is written only for a positive weight whose line format is not NoFill. The alpha
        // passed on is 1 - Transparency, so a transparency of 0.25 gives 0.75. The cast to
        // XlsShapeLineFormat requires that concrete type.
        if (line.Weight > 0d && !((XlsShapeLineFormat)line).NoFill)
        {
            ChartXmlHelper.awqz(writer, (OColor)line.ForeColor, false, workbook, 1d - line.Transparency);
        }
        // The dash element is written only for non-solid lines. A DashStyle not listed in the
        // switch still produces the element, but with no attribute.
        if (line.DashStyle != ShapeDashLineStyleType.Solid)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            switch (line.DashStyle)
            {
                case ShapeDashLineStyleType.DottedRound:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                    break;
                case ShapeDashLineStyleType.Dotted:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                    break;
                case ShapeDashLineStyleType.Dashed:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                    break;
                case ShapeDashLineStyleType.MediumDashed:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                    break;
                case ShapeDashLineStyleType.DashDot:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                    break;
                case ShapeDashLineStyleType.MediumDashDot:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                    break;
                case ShapeDashLineStyleType.DashDotDot:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                    break;
            }
            writer.WriteEndElement();
        }
        // The begin arrowhead is written before the end arrowhead, each only when its style is not
        // LineNoArrow. Each element gets its type, width and length attributes in that order.
        if (line.BeginArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            WriteArrowStyle(writer, line.BeginArrowHeadStyle);
            WriteArrowWidth(writer, line.BeginArrowheadWidth);
            WriteArrowLength(writer, line.BeginArrowheadLength);
            writer.WriteEndElement();
        }
        if (line.EndArrowHeadStyle != ShapeArrowStyleType.LineNoArrow)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
            WriteArrowStyle(writer, line.EndArrowHeadStyle);
            WriteArrowWidth(writer, line.EndArrowheadWidth);
            WriteArrowLength(writer, line.EndArrowheadLength);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Unlisted arrow styles, including LineNoArrow, add no attribute. Callers only reach this
    /// method when a head exists.
    /// </summary>
    private static void WriteArrowStyle(XmlWriter writer, ShapeArrowStyleType style)
    {
        switch (style)
        {
            case ShapeArrowStyleType.LineArrow:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
            case ShapeArrowStyleType.LineArrowStealth:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
            case ShapeArrowStyleType.LineArrowDiamond:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
            case ShapeArrowStyleType.LineArrowOval:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
            case ShapeArrowStyleType.LineArrowOpen:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
        }
    }

    /// <summary>
    /// Width values outside the three listed cases write no attribute, leaving the element without
    /// a width.
    /// </summary>
    private static void WriteArrowWidth(XmlWriter writer, ShapeArrowWidthType width)
    {
        switch (width)
        {
            case ShapeArrowWidthType.ArrowHeadNarrow:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
            case ShapeArrowWidthType.ArrowHeadMedium:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
            case ShapeArrowWidthType.ArrowHeadWide:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
        }
    }

    /// <summary>
    /// Length values outside the three listed cases likewise write nothing, so the element has no
    /// length attribute.
    /// </summary>
    private static void WriteArrowLength(XmlWriter writer, ShapeArrowLengthType length)
    {
        switch (length)
        {
            case ShapeArrowLengthType.ArrowHeadShort:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
            case ShapeArrowLengthType.ArrowHeadMedium:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
            case ShapeArrowLengthType.ArrowHeadLong:
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
                break;
        }
    }
}
