/*
 * Parses one shape's XML fragment into an XlsShape and also holds helpers that turn anchor,
 * extent, offset and placement data into shape properties. ReadShape rewinds the stream, registers
 * a new XlsShape on the sheet, then walks the nodes and dispatches each element's local name
 * through a static lookup table, built once on first use, to a numbered case. Those cases copy
 * subtrees into streams on the sheet or the shape, read name and id attributes, parse nested
 * shapes recursively into ChildShapes, and build an XlsChartShape with offsets, extents and chart
 * relations. ApplyAnchors relies on ConvertCellRectToPixels to express offsets as fractions of a
 * cell before writing them to the client anchor.
 */
using System.IO;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Returns the shape created at the start, which is already in sheet.InnerShapes; path, names
    /// and values are only passed on to the nested ReadShape call and to ReadChartRelations.
    /// </summary>
    private XlsShape ReadShape(MemoryStream shapeStream, XlsWorksheetBase sheet,
        string path, List<string> names, Dictionary<string, object> values)
    {
        XmlReader xmlReader;

        string shapeInitializationType;
        string shapeLocalName;
        XlsChartShape xlsChartShape;
        XlsShape xlsShape;
        bool flag;
        Stream stream;
        Stream stream1;
        Stream stream2;
        Stream memoryStream;
        Stream memoryStream1;
        string sLocalName;
        int num;

        // Both arguments are checked before anything is created, so a null input leaves the
        // sheet's shape collection unchanged.
        if (shapeStream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(1101, 52));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(1690, 52));
        }
        // Rewinds the stream because a caller that has just written into it would leave the
        // position at the end, and the reader would then see no content.
        shapeStream.Position = 0;
        xmlReader = UtilityMethods.CreateReader(shapeStream);
        // Moves onto the first node; a fresh reader reports NodeType None, which would end the
        // loop below at once.
        xmlReader.Read();
        shapeInitializationType = null;
        // Default shape id text, later parsed with int.Parse in case 6, so it must hold an integer
        // unless an attribute in case 2 replaces it.
        shapeLocalName = RecordTableEnumerator.b(1090, 52);
        xlsChartShape = null;
        // AddShape's return value is kept as the shape being filled, so every captured stream and
        // child lands on the shape already registered with the sheet.
        xlsShape = sheet.InnerShapes.AddShape(new XlsShape(sheet.AppImplementation, sheet.InnerShapes));
        // True when a case has already moved the reader past the current node, so the loop must
        // not call Read again.
        flag = false;

        // Ends when the reader runs out of input, after the whole fragment has been visited.
        while (xmlReader.NodeType != XmlNodeType.None)
        {
            sLocalName = xmlReader.LocalName;
            if (sLocalName != null)
            {
                // The table is static and filled on first use, so later calls and nested calls
                // reuse the same ten-entry map from local name to case number. Names that are not
                // in it fall through to a plain Read.
                if (LookupTables.LookupTable205 == null)
                {
                    Dictionary<string, int> strs = new Dictionary<string, int>(10);
                    strs.Add(RecordTableEnumerator.b(782, 52), 0);
                    strs.Add(RecordTableEnumerator.b(940, 52), 1);
                    strs.Add(RecordTableEnumerator.b(828, 52), 2);
                    strs.Add(RecordTableEnumerator.b(740, 52), 3);
                    strs.Add(RecordTableEnumerator.b(1579, 52), 4);
                    strs.Add(RecordTableEnumerator.b(888, 52), 5);
                    strs.Add(RecordTableEnumerator.b(1599, 52), 6);
                    strs.Add(RecordTableEnumerator.b(1619, 52), 7);
                    strs.Add(RecordTableEnumerator.b(1637, 52), 8);
                    strs.Add(RecordTableEnumerator.b(861, 52), 9);
                    LookupTables.LookupTable205 = strs;
                }
                if (LookupTables.LookupTable205.TryGetValue(sLocalName, out num))
                {
                    switch (num)
                    {
                        // Cases 0 and 1 act the same way: the whole element is copied and kept on
                        // the worksheet, which requires sheet to really be an XlsWorksheet for the
                        // cast to succeed.
                        case 0:
                            {
                                stream = CaptureNodeToStream(xmlReader);
                                if (((XlsWorksheet)sheet).AlternateContents == null)
                                {
                                    ((XlsWorksheet)sheet).AlternateContents = new List<Stream>();
                                }
                                ((XlsWorksheet)sheet).AlternateContents.Add(stream);
                                flag = true;
                                break;
                            }
                        case 1:
                            {
                                stream1 = CaptureNodeToStream(xmlReader);
                                if (((XlsWorksheet)sheet).AlternateContents == null)
                                {
                                    ((XlsWorksheet)sheet).AlternateContents = new List<Stream>();
                                }
                                ((XlsWorksheet)sheet).AlternateContents.Add(stream1);
                                flag = true;
                                break;
                            }
                        // Only reacts when the local name matches a second, narrower name; it
                        // records the name attribute and, if present, a second attribute that
                        // replaces the default shape id text. The reader is left on an attribute,
                        // and the following Read moves on from there.
                        case 2:
                            {
                                if (xmlReader.LocalName == RecordTableEnumerator.b(1379, 52)
                                    && xmlReader.MoveToAttribute(RecordTableEnumerator.b(774, 52)))
                                {
                                    shapeInitializationType = xmlReader.Value;
                                    if (xmlReader.MoveToAttribute(RecordTableEnumerator.b(1403, 52)))
                                    {
                                        shapeLocalName = xmlReader.Value;
                                    }
                                }
                                break;
                            }
                        // A nested shape: its element is copied into a stream, then re-read by its
                        // own reader and parsed by ReadShape, so any depth of nesting is handled
                        // through recursion.
                        case 3:
                            {
                                stream2 = CaptureNodeToStream(xmlReader);
                                if (xlsShape.xmlStreams == null)
                                {
                                    xlsShape.xmlStreams = new List<Stream>();
                                }
                                // An empty capture produces no child, but the flag is still set
                                // because the reader has already passed the element.
                                if (stream2 != null && stream2.Length > 0)
                                {
                                    stream2.Position = 0;
                                    XmlReader xmlReader1 = UtilityMethods.CreateReader(stream2);
                                    XlsShape xlsShape1 = ReadShape(xmlReader1, sheet, path, names, values);
                                    if (xlsShape.relationIndexMap == null)
                                    {
                                        xlsShape.relationIndexMap = new Dictionary<int, List<int>>();
                                    }
                                    // Links the child to the most recent captured XML stream. For
                                    // example, with two streams already in xmlStreams the key is
                                    // 1, and the first child added under it records ChildShapes
                                    // index 0. With no stream yet the key is -1.
                                    int key = xlsShape.xmlStreams.Count - 1;
                                    if (xlsShape.relationIndexMap.ContainsKey(key))
                                    {
                                        List<int> nums = xlsShape.relationIndexMap[key];
                                        nums.Add(xlsShape.ChildShapes.Count);
                                    }
                                    else
                                    {
                                        List<int> nums = new List<int>();
                                        nums.Add(xlsShape.ChildShapes.Count);
                                        xlsShape.relationIndexMap.Add(key, nums);
                                    }
                                    xlsShape.ChildShapes.Add(xlsShape1);
                                    // Takes the child out of the sheet's top-level shape list, so
                                    // it is held only under its parent.
                                    sheet.InnerShapes.Remove(xlsShape1);
                                }
                                flag = true;
                                break;
                            }
                        // Case 4 copies the whole element into the shape's xmlStreams unchanged;
                        // the stream order is what relation keys in case 3 refer to.
                        case 4:
                            {
                                memoryStream = CaptureNodeToStream(xmlReader);
                                if (xlsShape.xmlStreams == null)
                                {
                                    xlsShape.xmlStreams = new List<Stream>();
                                }
                                xlsShape.xmlStreams.Add(memoryStream);
                                flag = true;
                                break;
                            }
                        // End-element nodes with this name are skipped and left to the normal
                        // Read. Only an opening element is copied into xmlStreams.
                        case 5:
                            {
                                if (xmlReader.NodeType != XmlNodeType.EndElement)
                                {
                                    memoryStream1 = CaptureNodeToStream(xmlReader);
                                    if (xlsShape.xmlStreams == null)
                                    {
                                        xlsShape.xmlStreams = new List<Stream>();
                                    }
                                    xlsShape.xmlStreams.Add(memoryStream1);
                                    flag = true;
                                }
                                break;
                            }
                        // Builds or reuses the chart shape and attaches it as a child; the chart's
                        // DataHolder is set only while ReadChartRelations runs and cleared right
                        // after, so the chart keeps no reference to the worksheet writer.
                        case 6:
                            {
                                if (xmlReader.LocalName == RecordTableEnumerator.b(907, 52))
                                {
                                    if (xlsChartShape == null)
                                    {
                                        xlsChartShape = new XlsChartShape(sheet.AppImplementation, xlsShape);
                                    }
                                    xlsShape.ChildShapes.Add(xlsChartShape);
                                    XlsChart chartObject = xlsChartShape.ChartObject;
                                    WorksheetPartWriter dataHolder = sheet.DataHolder;
                                    WorkbookDataHolder context = dataHolder.GetContext();
                                    RelationsCollection relations = dataHolder.GetShapeRelations();
                                    chartObject.DataHolder = dataHolder;
                                    ReadChartRelations(xmlReader, chartObject, relations, context, path);
                                    chartObject.DataHolder = null;
                                    if (shapeInitializationType != null)
                                    {
                                        xlsChartShape.Name = shapeInitializationType;
                                    }
                                }
                                // Runs even when the local name check fails, so a chart shape made
                                // by case 7 or 8 still gets its id. int.Parse throws
                                // FormatException if the id text is not an integer.
                                if (xlsChartShape != null)
                                {
                                    xlsChartShape.ShapeId = int.Parse(shapeLocalName);
                                }
                                break;
                            }
                        // Always starts a new chart shape and discards any earlier one, then reads
                        // the two offset attributes with XmlConvert, which throws on non-integer
                        // text.
                        case 7:
                            {
                                xlsChartShape = new XlsChartShape(sheet.AppImplementation, xlsShape);
                                if (xmlReader.LocalName == RecordTableEnumerator.b(1311, 52))
                                {
                                    if (xmlReader.MoveToAttribute(RecordTableEnumerator.b(1335, 52)))
                                    {
                                        xlsChartShape.OffsetX = XmlConvert.ToInt32(xmlReader.Value);
                                    }
                                    if (xmlReader.MoveToAttribute(RecordTableEnumerator.b(1355, 52)))
                                    {
                                        xlsChartShape.OffsetY = XmlConvert.ToInt32(xmlReader.Value);
                                    }
                                }
                                break;
                            }
                        // Unlike case 7, keeps an existing chart shape so extents read after
                        // offsets apply to the same object.
                        case 8:
                            {
                                if (xlsChartShape == null)
                                {
                                    xlsChartShape = new XlsChartShape(sheet.AppImplementation, xlsShape);
                                }
                                if (xmlReader.LocalName == RecordTableEnumerator.b(1205, 52))
                                {
                                    if (xmlReader.MoveToAttribute(RecordTableEnumerator.b(1235, 52)))
                                    {
                                        xlsChartShape.ExtentsX = XmlConvert.ToInt32(xmlReader.Value);
                                    }
                                    if (xmlReader.MoveToAttribute(RecordTableEnumerator.b(1273, 52)))
                                    {
                                        xlsChartShape.ExtentsY = XmlConvert.ToInt32(xmlReader.Value);
                                    }
                                }
                                break;
                            }
                        // Case 9 copies the element into extraStreams. xlsShape is set at the
                        // start, so the null branch only matters if that assignment changes.
                        case 9:
                            {
                                Stream extraStream = CaptureNodeToStream(xmlReader);
                                if (xlsShape == null)
                                {
                                    xlsShape = new XlsShape(sheet.AppImplementation, sheet.InnerShapes);
                                    sheet.InnerShapes.AddShape(xlsShape);
                                }
                                if (xlsShape.extraStreams == null)
                                {
                                    xlsShape.extraStreams = new List<Stream>();
                                }
                                xlsShape.extraStreams.Add(extraStream);
                                flag = true;
                                break;
                            }
                    }
                }
            }
            // After a capture the reader already sits on the node that follows the element, so a
            // further Read would skip that sibling unseen.
            if (!flag)
            {
                xmlReader.Read();
            }
            flag = false;
        }
        return xlsShape;
    }

    /// <summary>
    /// Copies the reader's current node and its whole subtree, without default attributes, into a
    /// new UTF-8 stream, and leaves the reader on the node after it.
    /// </summary>
    private MemoryStream CaptureNodeToStream(XmlReader reader)
    {
        MemoryStream memoryStream = new MemoryStream();
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(memoryStream, Encoding.UTF8);
        xmlWriter.WriteNode(reader, false);
        // Flushes so the writer's buffered output reaches the memory stream. The stream's position
        // is left at the end, which is why case 3 rewinds it before reading.
        xmlWriter.Flush();
        return memoryStream;
    }

    /// <summary>
    /// Reads two integer attributes as EMU and returns them in pixels; the reader is left on the
    /// last attribute it found.
    /// </summary>
    private Size ReadExtentSize(XmlReader reader)
    {
        int num;
        int num1;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(1671, 13));
        }
        // A missing attribute keeps -1, which still goes through the EMU-to-pixel conversion
        // below.
        num = -1;
        num1 = -1;
        if (reader.MoveToAttribute(RecordTableEnumerator.b(1713, 13)))
        {
            num = int.Parse(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b(1692, 13)))
        {
            num1 = int.Parse(reader.Value);
        }
        // Rounds to the nearest whole pixel after conversion.
        num = (int)Math.Round(UnitConverter.ConvertLength(num, MeasureUnits.EMU, MeasureUnits.Pixel));
        num1 = (int)Math.Round(UnitConverter.ConvertLength(num1, MeasureUnits.EMU, MeasureUnits.Pixel));
        return new Size(num, num1);
    }

    /// <summary>
    /// Same steps as ReadExtentSize with another pair of attribute names, giving an offset in
    /// pixels.
    /// </summary>
    private Size ReadOffsetSize(XmlReader reader)
    {
        int num;
        int num1;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(851, 0));
        }
        num = -1;
        num1 = -1;
        if (reader.MoveToAttribute(RecordTableEnumerator.b(1650, 0)))
        {
            num = int.Parse(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b(845, 0)))
        {
            num1 = int.Parse(reader.Value);
        }
        num = (int)Math.Round(UnitConverter.ConvertLength(num, MeasureUnits.EMU, MeasureUnits.Pixel));
        num1 = (int)Math.Round(UnitConverter.ConvertLength(num1, MeasureUnits.EMU, MeasureUnits.Pixel));
        return new Size(num, num1);
    }

    /// <summary>
    /// Maps a placement keyword to the move-with-cell and size-with-cell flags: the first keyword
    /// sets both, the second only move, the third neither.
    /// </summary>
    private void ApplyPlacementFlags(XlsShape shape, string placement)
    {
        int num = 0;

        // A null placement returns before the shape check, so a null shape is accepted in that
        // case.
        if (placement == null)
        {
            return;
        }
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(2235, num));
        }
        if (placement == RecordTableEnumerator.b(1642, num))
        {
            shape.IsMoveWithCell = true;
            shape.IsSizeWithCell = true;
        }
        else if (placement == RecordTableEnumerator.b(1703, num))
        {
            shape.IsMoveWithCell = true;
            shape.IsSizeWithCell = false;
        }
        else if (placement == RecordTableEnumerator.b(1677, num))
        {
            shape.IsMoveWithCell = false;
            shape.IsSizeWithCell = false;
        }
        else
        {
            // Any other keyword is rejected as malformed XML rather than ignored.
            throw new XmlException();
        }
    }

    /// <summary>
    /// Both rectangles carry a cell index in their position and EMU offsets in their size; after
    /// conversion the offsets are fractions of the cell.
    /// </summary>
    private void ApplyAnchors(XlsShape shape, Rectangle topLeft, Rectangle bottomRight, Size size, bool isRelative)
    {
        ClientAnchor2 clientAnchor;
        IWorksheet worksheet;
        if (shape == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(2249, 57));
        }
        // ConvertCellRectToPixels throws ArgumentNullException if the shape's worksheet is not an
        // XlsWorksheet, because the cast then yields null.
        worksheet = shape.Worksheet as XlsWorksheet;
        topLeft = ConvertCellRectToPixels(topLeft, worksheet);
        bottomRight = ConvertCellRectToPixels(bottomRight, worksheet);
        clientAnchor = shape.ClientAnchor;
        // Each converted position and size value goes to the anchor setter named on its line; the
        // code relies on this pairing, so changing it changes where the shape is placed.
        clientAnchor.SetRightColumn(topLeft.Left);
        clientAnchor.SetRightOffset(topLeft.Width);
        clientAnchor.SetLeftColumn(topLeft.Top);
        clientAnchor.SetLeftOffset(topLeft.Height);
        clientAnchor.SetBottomRow(bottomRight.Left);
        clientAnchor.SetBottomOffset(bottomRight.Width);
        clientAnchor.SetTopRow(bottomRight.Top);
        clientAnchor.SetTopOffset(bottomRight.Height);
        // The relative flag and anchor values are set before EvaluateTopLeftPosition, which
        // derives the position from them.
        shape.IsRelative = isRelative;
        shape.EvaluateTopLeftPosition();
        // A negative width means no explicit size was given, so width and height are recomputed
        // from the anchor instead.
        if (size.Width >= 0)
        {
            shape.Width = size.Width;
            shape.Height = size.Height;
            clientAnchor.SetUnusedFlag(true);
        }
        else
        {
            shape.UpdateHeight();
            shape.UpdateWidth();
        }
    }

    /// <summary>
    /// Turns EMU offsets inside a cell into the sheet's fixed scale: 1024 units per column width
    /// and 256 per row height.
    /// </summary>
    private Rectangle ConvertCellRectToPixels(Rectangle rect, IWorksheet sheet)
    {
        int width;
        int height;
        int num;
        double num1;
        double height1;
        int num2;
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(2262, 57));
        }
        num = 0;
        height = 0;
        // Rectangle indices are zero-based, while the row-height and column-width lookups take
        // one-based numbers.
        width = rect.Left + 1;
        num2 = rect.Top + 1;
        if (num2 <= sheet.Workbook.MaxRowCount)
        {
            height1 = rect.Height;
            height1 = UnitConverter.ConvertLength(height1, MeasureUnits.EMU, MeasureUnits.Pixel);
            height = (sheet as XlsWorksheet).GetRowHeightPixels(num2);
            // Example: a 10-pixel offset in a 20-pixel row gives 10 * 256 / 20 = 128, half the
            // row. A row of zero height gives 0 instead of dividing by zero.
            height = height != 0 ? (int)Math.Round(height1 * 256 / (height)) : 0;
        }
        else
        {
            // A row past the workbook limit is moved to the last row, and the offset is set to the
            // full row height.
            rect.Y = sheet.Workbook.MaxRowCount - 1;
            height = 256;
        }
        if (width <= sheet.Workbook.MaxColumnCount)
        {
            num1 = rect.Width;
            num1 = UnitConverter.ConvertLength(num1, MeasureUnits.EMU, MeasureUnits.Pixel);
            num = (sheet as XlsWorksheet).GetColumnWidthPixels(width);
            // Example: a 32-pixel offset in a 64-pixel column gives 32 * 1024 / 64 = 512, half the
            // column.
            num = num != 0 ? (int)Math.Round(num1 * 1024 / (num)) : 0;
        }
        else
        {
            rect.X = sheet.Workbook.MaxColumnCount - 1;
            num = 1024;
        }
        // The rectangle returned keeps the possibly moved position and replaces its size with the
        // scaled offsets.
        rect.Width = num;
        rect.Height = height;
        return rect;
    }
}
