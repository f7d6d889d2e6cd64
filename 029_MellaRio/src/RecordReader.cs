/*
 * Reads drawing-layer records from a binary record stream and builds shape objects for either a
 * worksheet or a SheetContext owner. ReadRecords loops over records of type 60 and 236 and skips
 * blocks announced by type 127. For each object it gathers the drawing data and pairs it with the
 * following type-93 record, whose kind byte selects the concrete class in CreateShape.
 * ParseProperties walks the tagged sub-records, while the shared groupStack keeps groups open
 * across shapes until CloseGroups finds their byte budget spent and rescales their children to
 * 0–4000 units. The Parse*Record methods decode the type-93 sub-record parts held in
 * get_Link().tuh, and ApplyText reads a type-438 record with its type-60 text and run records; all
 * methods share recordType, recordData and recordLength, and a peek that does not match rewinds
 * with SkipBytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class RecordReader
{
    /// <summary>
    /// Supplies record payloads; ReadRecordHeader asks it to read one, then copies its data and
    /// length into recordData and recordLength.
    /// </summary>
    private RecordParser4 parser;
    /// <summary>
    /// Two-byte scratch buffer passed to every ReadUInt16 call, for record types and lengths alike.
    /// </summary>
    private byte[] headerBuffer;
    private BinaryRecordReader reader;
    /// <summary>
    /// Type of the record header read most recently; peeks compare it and rewind two bytes when it
    /// is not the expected type.
    /// </summary>
    private ushort recordType;
    /// <summary>
    /// Payload of the current record. ReadRecordHeader and ReadContinuation replace it, so offsets
    /// computed against an earlier payload stop being valid after any new record is read.
    /// </summary>
    private byte[] recordData;
    /// <summary>
    /// Payload length of the current record as reported by the parser; the offset checks in
    /// ReadRecords and CopyAcross use this value.
    /// </summary>
    private ushort recordLength;
    private WorkbookContext workbook;
    private Worksheet2 worksheet;
    /// <summary>
    /// Collection that new shapes are bound to and added to: set from a drawing header in
    /// ReadRecords, or taken from worksheet.Sorting() when no header came first.
    /// </summary>
    private ShapeCollection shapes;
    /// <summary>
    /// Either a SheetContext or a Worksheet2; IsTableOwner and SetShapes branch on which one it is.
    /// </summary>
    private object owner;
    /// <summary>
    /// hasRange and range are set once per ReadRecords call from the worksheet's cell lookup;
    /// CreateShape uses them to drop kind-20 objects whose anchor matches range.Bounds.
    /// </summary>
    private bool hasRange;
    private CellRange6 range;
    /// <summary>
    /// Open ShapeGroup2 objects, innermost last. It is created lazily and kept across ReadRecords
    /// calls, so a group opened in one call can be closed in a later one. ParseProperties pushes
    /// groups and debits their remaining byte budget (GroupIndex); CloseGroups pops the groups
    /// whose budget has reached zero.
    /// </summary>
    private ArrayList groupStack;

    /// <summary>
    /// Stores only the collaborators; shapes and groupStack stay null until ReadRecords runs.
    /// </summary>
    internal RecordReader(RecordParser4 parser, BinaryRecordReader reader, WorkbookContext workbook, Worksheet2 worksheet, object owner)
    {
        this.parser = parser;
        this.reader = reader;
        headerBuffer = new byte[2];
        this.worksheet = worksheet;
        this.workbook = workbook;
        this.owner = owner;
    }

    /// <summary>
    /// True when shapes are read into a SheetContext. In that case new objects are not registered
    /// in the worksheet's lists, and client anchors are read as four 32-bit values instead of eight
    /// 16-bit ones.
    /// </summary>
    internal bool IsTableOwner
    {
        get
        {
            return owner is SheetContext;
        }
    }

    /// <summary>
    /// Consumes consecutive drawing records and creates one shape per object record. It returns as
    /// soon as a record of another type appears, leaving that record unread. It also returns after
    /// a cache block, or when drawing data is not followed by a type-93 record.
    /// </summary>
    internal void ReadRecords()
    {
        if (groupStack == null)
        {
            groupStack = new ArrayList();
        }
        // The caller has already consumed the first record's two-byte type; rewinding lets the
        // loop read it again.
        reader.SkipBytes(-2);
        hasRange = false;
        range = null;
        // Only a worksheet owner looks up the range. For a SheetContext owner, range stays null
        // and the kind-20 filter in CreateShape never applies.
        if (!IsTableOwner)
        {
            CellRecord cell = workbook.rft().ouo(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), worksheet.RowCount());
            if (cell != null)
            {
                range = cell.ResolveRange;
                if (range != null)
                {
                    hasRange = true;
                }
            }
        }
        while (true)
        {
            // Each iteration starts at a record boundary and reads only the type; ReadRecordHeader
            // then reads the rest.
            recordType = reader.ReadUInt16(headerBuffer);
            ushort type = recordType;
            // A type-127 record gives a total byte count in the 32-bit value at payload offset 4,
            // and its own payload past the first four bytes counts toward it. The records that
            // follow are skipped by payload size, whatever their type, until the total is used up.
            // Example: total 100 with recordLength 24 leaves 80; skipping records of length 50 and
            // 40 brings it to -10 and ends the skip.
            if (type == 127)
            {
                ReadRecordHeader();
                int total = BitConverter.ToInt32(recordData, 4);
                int remaining = total - (recordLength - 4);
                while (remaining > 0)
                {
                    recordType = reader.ReadUInt16(headerBuffer);
                    int length = reader.ReadUInt16(headerBuffer);
                    reader.SkipBytes(length);
                    remaining -= length;
                }
                continue;
            }
            // Any other record ends the drawing and is pushed back for the caller.
            if (type != 60 && type != 236)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRecordHeader();
            int offset = 0;
            // Bytes 2 and 3 hold the first sub-record's tag. The pair 2, 240 marks a drawing
            // header, which starts a new shape collection for this owner.
            if (recordData[2] == 2 && recordData[3] == 240)
            {
                // Shifting right by 4 drops the low four bits of the 16-bit word at offset 8,
                // giving the drawing id. The workbook's LastId2 is raised to the largest id seen.
                int drawingId = BitConverter.ToInt16(recordData, offset + 8) >> 4;
                shapes = new ShapeCollection(workbook, worksheet, workbook.SheetDrawingGroup(), owner, drawingId);
                if (drawingId > workbook.SheetDrawingGroup().Resolver().LastId2)
                {
                    workbook.SheetDrawingGroup().Resolver().LastId2 = (ushort)drawingId;
                }
                SetShapes(shapes);
                // Skips both 8-byte headers, at offsets 0 and 8, to reach the two 32-bit values at
                // 16 and 20, which are stored as Start and End.
                offset += 16;
                shapes.Writer.FormatInfo().Start = BitConverter.ToInt32(recordData, offset);
                shapes.Writer.FormatInfo().End = BitConverter.ToInt32(recordData, offset + 4);
                offset += 8;
                ushort containerKind;
                // Walks the sub-records from offset 24 until a tag 61443 record is reached or the
                // payload ends. A 61720 record is skipped whole, and a 61728 record is copied with
                // its header into Payload().data. For 61443, the 8-byte header is skipped and then
                // the whole record after it.
                do
                {
                    containerKind = BitConverter.ToUInt16(recordData, offset + 2);
                    if (containerKind == 61443)
                    {
                        offset += 8;
                        offset += 8 + BitConverter.ToInt32(recordData, offset + 4);
                    }
                    else if (containerKind == 61720)
                    {
                        offset += 8 + BitConverter.ToInt32(recordData, offset + 4);
                    }
                    else if (containerKind == 61728)
                    {
                        int blobLength = 8 + BitConverter.ToInt32(recordData, offset + 4);
                        // CheckLength throws before the allocation if the declared length runs
                        // past the payload.
                        CheckLength(recordData, offset, blobLength);
                        byte[] blob = new byte[blobLength];
                        Array.Copy(recordData, offset, blob, 0, blob.Length);
                        shapes.Writer.Payload().data = blob;
                        offset += blob.Length;
                    }
                }
                while (containerKind != 61443 && offset < recordLength);
            }
            // A payload used up entirely by header records holds no object data, so the loop moves
            // on to the next record.
            if (offset >= recordLength)
            {
                continue;
            }
            // When this call read no drawing header, shapes fall back to the worksheet's existing
            // collection.
            if (shapes == null)
            {
                shapes = worksheet.Sorting();
            }
            // Tag bytes 5, 240 start a block that may continue into following records. CopyAcross
            // gathers blockSize bytes (the declared body plus its 8-byte header) into
            // Cache().Data, and the call ends after it.
            if (recordData[offset + 2] == 5 && recordData[offset + 3] == 240)
            {
                int blockSize = BitConverter.ToInt32(recordData, offset + 4) + 8;
                if (blockSize != 0)
                {
                    byte[] block = new byte[blockSize];
                    CopyAcross(0, offset, block, 0, blockSize);
                    shapes.Writer.Cache().Data = block;
                }
                return;
            }
            // The object's drawing data runs from offset to the end of the payload. Any type 60 or
            // 236 records that directly follow are appended whole, so a shape split over several
            // records is parsed as one buffer.
            byte[] buffer = new byte[recordLength - offset];
            Array.Copy(recordData, offset, buffer, 0, recordLength - offset);
            recordType = reader.ReadUInt16(headerBuffer);
            while (recordType == 60 || recordType == 236)
            {
                ReadRecordHeader();
                byte[] merged = new byte[buffer.Length + recordLength];
                Array.Copy(buffer, 0, merged, 0, buffer.Length);
                Array.Copy(recordData, 0, merged, buffer.Length, recordLength);
                buffer = merged;
                recordType = reader.ReadUInt16(headerBuffer);
            }
            // The drawing data must be followed by the type-93 object record. If it is not, the
            // stray record is pushed back and reading stops without creating a shape.
            if (recordType != 93)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRecordHeader();
            // Byte 4 of the type-93 payload is the object kind. CreateShape receives the merged
            // drawing buffer, while its ParseProperties calls read header fields from recordData,
            // which still holds the type-93 payload.
            DrawingObject shape = CreateShape(buffer, 0, MapRecordKind(recordData[4]));
            // CreateShape returns null only for a kind-20 object filtered out by range; such an
            // object is neither added nor offered to the open groups.
            if (shape != null)
            {
                shapes.AddRaw(shape, null);
                CloseGroups(shape);
            }
        }
    }

    /// <summary>
    /// Builds the concrete object for kind, fills it through ParseProperties from the first byte of
    /// data, then reads whatever belongs to that kind: text, trailing drawing records, nested sheet
    /// records or sub-record parts. A tested size is the byte count left in the shape container, so
    /// non-zero means the object continues in later records. Kinds 5, 6, 8 and 11 are also
    /// registered in worksheet lists unless the owner is a SheetContext.
    /// </summary>
    private DrawingObject CreateShape(byte[] data, int offset, ShapeKind kind)
    {
        DrawingObject shape = null;
        switch ((int)kind)
        {
            case 0:
            {
                // ParseProperties may hand back a PictureShape instead of this group when no group
                // record appears and property 16644 is present.
                ShapeGroup2 group = new ShapeGroup2(shapes);
                shape = group;
                int groupSize;
                shape = ParseProperties(out groupSize, shape, data, 0, recordData);
                break;
            }
            case 1:
            {
                CellFormatOptions options = new CellFormatOptions(shapes);
                shape = options;
                int optionsSize;
                shape = ParseProperties(out optionsSize, shape, data, 0, recordData);
                break;
            }
            case 2:
            {
                WorksheetAccessor accessor = new WorksheetAccessor(shapes);
                shape = accessor;
                int accessorSize;
                shape = ParseProperties(out accessorSize, shape, data, 0, recordData);
                if (accessorSize != 0)
                {
                    // Text follows only when part of the shape container is left over. With
                    // skipLeading true, ApplyText first passes over one type 60 or 236 record
                    // before looking for the type-438 record.
                    ApplyText(shape, accessor.GetProps(), true);
                }
                break;
            }
            case 3:
            {
                SectionLink link = new SectionLink(shapes);
                shape = link;
                int linkSize;
                shape = ParseProperties(out linkSize, shape, data, 0, recordData);
                if (linkSize != 0)
                {
                    // Leftover container bytes mean more drawing data follows in separate records;
                    // ReadTrailingRecords reads it into this shape.
                    ReadTrailingRecords(shape);
                }
                break;
            }
            case 4:
            {
                ChartDataFormat2 chartFormat = new ChartDataFormat2(shapes);
                shape = chartFormat;
                int chartSize;
                shape = ParseProperties(out chartSize, shape, data, 0, recordData);
                if (chartSize != 0)
                {
                    ApplyText(shape, chartFormat.GetProps(), true);
                }
                break;
            }
            case 5:
            {
                // The context gets its own nested reader, which reads the records that follow the
                // object into the context before this case returns.
                SheetContext context = new SheetContext(workbook.rgm(worksheet.Count()), shapes);
                if (!IsTableOwner)
                {
                    worksheet.Children().ajwr(context);
                }
                // The drawing object parsed and returned is the context's StyledCell, not the
                // context itself.
                shape = context.StyledCell;
                int contextSize;
                shape = ParseProperties(out contextSize, shape, data, 0, recordData);
                SpreadsheetRecordReader nestedReader = new SpreadsheetRecordReader(parser, reader, workbook, worksheet);
                nestedReader.ReadRecords(context);
                break;
            }
            case 6:
            {
                SheetRecord3 sheetRecord = new SheetRecord3(shapes);
                if (!IsTableOwner)
                {
                    worksheet.TextBoxes().Add(sheetRecord);
                }
                shape = sheetRecord;
                int sheetSize = 0;
                shape = ParseProperties(out sheetSize, shape, data, 0, recordData);
                // Kind 13 also arrives here, because MapRecordKind maps it to 6.
                if (sheetSize > 0)
                {
                    ApplyText(shape, sheetRecord.GetProps(), true);
                }
                break;
            }
            case 7:
            {
                Link2 hyperlink = new Link2(shapes);
                shape = hyperlink;
                int hyperlinkSize = 0;
                shape = ParseProperties(out hyperlinkSize, shape, data, 0, recordData);
                // Kinds 7, 11, 12, 14, 19 and 25 try to read text whatever the leftover size;
                // ApplyText pushes back a record that is not the expected type.
                ApplyText(shape, hyperlink.GetProps(), true);
                break;
            }
            case 8:
            {
                PictureShape picture = new PictureShape(shapes);
                shape = picture;
                int pictureSize = 0;
                shape = ParseProperties(out pictureSize, shape, data, 0, recordData);
                // The parts are decoded before HasContinuation inspects the same parts to choose
                // between a plain picture and an embedded object.
                ParseStringRecord(picture);
                if (!HasContinuation(shape))
                {
                    if (!IsTableOwner)
                    {
                        worksheet.PictureList().Add(picture);
                    }
                }
                else
                {
                    // The parsed picture is copied into an EmbeddedObject with a new
                    // PropertyBag(true) and keeps its z-order. ParseFormatRecord then reads the
                    // name and object id from the parts.
                    EmbeddedObject embedded = new EmbeddedObject(shapes);
                    PropertyBag bag = new PropertyBag(true);
                    embedded.CopyFrom(shape, bag);
                    embedded.ZOrder = shape.ZOrder;
                    shape = embedded;
                    if (!IsTableOwner)
                    {
                        worksheet.jwl().AddItem(embedded);
                    }
                    embedded.SetModified(true);
                    ParseFormatRecord(embedded);
                }
                break;
            }
            case 9:
            {
                CodedRecord coded = new CodedRecord(shapes);
                shape = coded;
                int codedSize;
                shape = ParseProperties(out codedSize, shape, data, 0, recordData);
                break;
            }
            case 11:
            {
                VisibilityController controller = new VisibilityController(shapes);
                if (!IsTableOwner)
                {
                    worksheet.CheckBoxes().Add(controller);
                }
                shape = controller;
                int controllerSize = 0;
                shape = ParseProperties(out controllerSize, shape, data, 0, recordData);
                ApplyText(shape, controller.GetProps(), true);
                ParseStyleRecord(controller);
                break;
            }
            case 12:
            {
                DataItem item = new DataItem(shapes);
                shape = item;
                int itemSize = 0;
                shape = ParseProperties(out itemSize, shape, data, 0, recordData);
                ApplyText(shape, item.GetProps(), true);
                ParseValidationRecord(item);
                break;
            }
            case 14:
            {
                PageView2 pageView = new PageView2(shapes);
                shape = pageView;
                int pageViewSize = 0;
                shape = ParseProperties(out pageViewSize, shape, data, 0, recordData);
                ApplyText(shape, pageView.GetProps(), true);
                break;
            }
            case 16:
            {
                ColumnRange2 columns = new ColumnRange2(shapes);
                shape = columns;
                int columnsSize = 0;
                shape = ParseProperties(out columnsSize, shape, data, 0, recordData);
                break;
            }
            case 17:
            {
                ScrollBarState scrollBar = new ScrollBarState(shapes);
                shape = scrollBar;
                int scrollBarSize = 0;
                shape = ParseProperties(out scrollBarSize, shape, data, 0, recordData);
                break;
            }
            case 18:
            {
                FormulaRecord2 formula = new FormulaRecord2(shapes);
                shape = formula;
                int formulaSize = 0;
                shape = ParseProperties(out formulaSize, shape, data, 0, recordData);
                ParseDimensionRecord(formula);
                break;
            }
            case 19:
            {
                ChildCollector collector = new ChildCollector(shapes);
                shape = collector;
                int collectorSize = 0;
                shape = ParseProperties(out collectorSize, shape, data, 0, recordData);
                ApplyText(shape, collector.GetProps(), true);
                break;
            }
            case 20:
            {
                SharedString sharedString = new SharedString(shapes);
                shape = sharedString;
                int stringSize = 0;
                shape = ParseProperties(out stringSize, shape, data, 0, recordData);
                // A kind-20 object outside any group is dropped when its client anchor fits the
                // range. That requires Height equal to abqk, Width equal to abqk + 1, Padding
                // above Margin, Padding at most abqn + 1 and Margin at least abqm. Example: with
                // abqk 3, abqm 0 and abqn 5, an anchor of Height 3, Width 4, Margin 2 and Padding
                // 4 matches, so null is returned.
                if (range != null && hasRange && groupStack.Count == 0)
                {
                    RowFormat format = shape.get_Context().aubk();
                    if (format.Height() == range.Bounds.abqk
                        && format.Width() == range.Bounds.abqk + 1
                        && format.Padding() - format.Margin() >= 1
                        && format.Padding() <= range.Bounds.abqn + 1
                        && format.Margin() >= range.Bounds.abqm)
                    {
                        return null;
                    }
                }
                ParseNameRecord(sharedString);
                break;
            }
            case 25:
            {
                // Kind 25 is stored as a cell entry in the worksheet rows whatever the owner; its
                // Body is the drawing object that is parsed and returned.
                CellEntry2 entry = new CellEntry2(worksheet.Rows());
                worksheet.Rows().AppendCellRecord(entry);
                shape = entry.Body;
                int entrySize;
                shape = ParseProperties(out entrySize, shape, data, 0, recordData);
                ApplyText(shape, entry.Format, true);
                break;
            }
            case 30:
            {
                ParagraphFormat paragraph = new ParagraphFormat(shapes);
                shape = paragraph;
                int paragraphSize;
                shape = ParseProperties(out paragraphSize, shape, data, 0, recordData);
                if (paragraphSize != 0)
                {
                    ReadTrailingRecords(shape);
                }
                break;
            }
            default:
                // Kinds without a case here, 15 and 29 from MapRecordKind, get a plain
                // DrawingObject. ParseProperties is not called for them, so neither header fields
                // nor drawing data are read.
                shape = new DrawingObject(shapes, kind, shapes);
                break;
        }
        return shape;
    }

    /// <summary>
    /// Attaches shape to the innermost open group, then closes groups from the innermost outwards
    /// while their remaining byte budget (GroupIndex) is zero. Closing a group converts its
    /// children's anchors to 0–4000 units of the group's box, first widening the box when children
    /// reach more than 10 units past it. The walk stops at the first group with budget left, so the
    /// groups outside it stay open.
    /// </summary>
    private void CloseGroups(DrawingObject shape)
    {
        if (groupStack.Count == 0)
        {
            return;
        }
        int depth = groupStack.Count;
        // A shape with Mode 0 is taken to be a group that ParseProperties just pushed as the top
        // entry. It goes into the group below it, and the closing loop starts below it.
        if (shape.Mode() != 0)
        {
            ((ShapeGroup2)groupStack[depth - 1]).AddChild(shape);
        }
        else
        {
            depth--;
            if (depth > 0)
            {
                ((ShapeGroup2)groupStack[depth - 1]).AddChild(shape);
            }
        }
        for (int index = depth - 1; index >= 0; index--)
        {
            if (((ShapeGroup2)groupStack[index]).GroupIndex() != 0)
            {
                return;
            }
            ShapeGroup2 group = (ShapeGroup2)groupStack[index];
            ArrayList children = group.GetChildren();
            bool resized = false;
            double scaleX = 1d;
            double scaleY = 1d;
            // GroupStyle holds Left and Right as the box's x and y origin and Top and Bottom as
            // its width and height (see tag 61449 in ParseProperties), so right and bottom start
            // at the box's far edges. Nested groups and groups without a pixel size skip the
            // widening.
            if (!group.IsNestedShape() && group.GetWidthPixels() != 0 && group.GetHeightPixels() != 0)
            {
                int right = group.GroupStyle().Top + group.GroupStyle().Left;
                int bottom = group.GroupStyle().Bottom + group.GroupStyle().Right;
                for (int childIndex = 0; childIndex < children.Count; childIndex++)
                {
                    DrawingObject child = (DrawingObject)children[childIndex];
                    int childRight = child.get_Context().aubk().Span() + child.get_Context().aubk().Index();
                    if (childRight > right)
                    {
                        right = childRight;
                    }
                    int childBottom = child.get_Context().aubk().Count() + child.get_Context().aubk().Level();
                    if (childBottom > bottom)
                    {
                        bottom = childBottom;
                    }
                }
                // The box grows only when a child reaches more than 10 units past it. The scale
                // factors are new size over old size and are applied to the pixel size later.
                // Example: Left 0 and Top 1000 with a child ending at 1200 give width 1200, scaleX
                // 1.2 and a new Top of 1200.
                resized = right > group.GroupStyle().Top + group.GroupStyle().Left + 10
                    || bottom > group.GroupStyle().Bottom + group.GroupStyle().Right + 10;
                if (resized)
                {
                    double width = right - group.GroupStyle().Left;
                    scaleX = width / group.GroupStyle().Top;
                    double height = bottom - group.GroupStyle().Right;
                    scaleY = height / group.GroupStyle().Bottom;
                    group.GroupStyle().Top = right - group.GroupStyle().Left;
                    group.GroupStyle().Bottom = bottom - group.GroupStyle().Right;
                }
            }
            for (int childIndex = 0; childIndex < children.Count; childIndex++)
            {
                DrawingObject child = (DrawingObject)children[childIndex];
                // Each child anchor becomes relative to the box in 0–4000 units, rounded by adding
                // 0.5 before truncation. Example: Left 1000, Top 2000 and a child with Index 1500
                // and Span 500 give Index 1000 and Span 1000. Only Index is clamped at zero.
                child.get_Context().aubk().Index((int)((double)(child.get_Context().aubk().Index() - group.GroupStyle().Left) / (double)group.GroupStyle().Top * 4000d + 0.5));
                if (child.get_Context().aubk().Index() < 0)
                {
                    child.get_Context().aubk().Index(0);
                }
                child.get_Context().aubk().Level((int)((double)(child.get_Context().aubk().Level() - group.GroupStyle().Right) / (double)group.GroupStyle().Bottom * 4000d + 0.5));
                child.get_Context().aubk().Span((int)((double)child.get_Context().aubk().Span() / (double)group.GroupStyle().Top * 4000d + 0.5));
                child.get_Context().aubk().Count((int)((double)child.get_Context().aubk().Count() / (double)group.GroupStyle().Bottom * 4000d + 0.5));
            }
            if (resized && !group.IsNestedShape())
            {
                group.SetWidthPixels((int)(group.GetWidthPixels() * scaleX));
                group.SetHeightPixels((int)(group.GetHeightPixels() * scaleY));
            }
            // The closed group leaves the stack. When the current shape is itself a group, its
            // entry above shifts down and stays open.
            groupStack.RemoveAt(index);
        }
    }

    /// <summary>
    /// Maps the type-93 kind byte to ShapeKind. Listed values pass through unchanged and 13 becomes
    /// 6. Any other byte, such as 10 or 21, throws ArgumentException, which propagates out of
    /// ReadRecords.
    /// </summary>
    internal ShapeKind MapRecordKind(byte kind)
    {
        switch (kind)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 25:
            case 29:
            case 30:
                return (ShapeKind)kind;
            case 13:
                return (ShapeKind)6;
            default:
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
    }

    /// <summary>
    /// Cuts the object record's sub-record area, from offset on, into parts made of a 4-byte header
    /// plus the length stored in bytes 2 and 3. A kind-19 part ends the split. It normally takes
    /// the rest of data, but when its length ends exactly one byte before the end of data, the
    /// type-60 records that follow in the stream are appended to it.
    /// </summary>
    internal ArrayList SplitContinuations(byte[] data, int offset)
    {
        ArrayList parts = new ArrayList();
        byte[] part = null;
        int length = 0;
        while (offset < data.Length)
        {
            byte kind = data[offset];
            if (kind == 19)
            {
                length = BitConverter.ToUInt16(data, offset + 2);
                int available = data.Length - offset;
                // Example: with data length 60 and offset 22, 38 bytes remain. A length of 33
                // gives 33 + 22 + 4 = 59, which is 60 - 1, so the merge path runs. Any other
                // length, including zero, takes the 38 bytes as they are.
                if (length == 0 || length + 4 >= available || length + offset + 4 != data.Length - 1)
                {
                    part = new byte[data.Length - offset];
                    Array.Copy(data, offset, part, 0, part.Length);
                    parts.Add(part);
                    return parts;
                }
                ArrayList pending = new ArrayList();
                // Continuation records are collected until a record of another type appears, or
                // one that starts with bytes 15, 0, 2 or 4, 240. That record is rewound by its
                // payload plus the 4-byte header so that ReadRecords reads it again.
                while (true)
                {
                    recordType = reader.ReadUInt16(headerBuffer);
                    if (recordType != 60)
                    {
                        reader.SkipBytes(-2);
                        break;
                    }
                    ReadRecordHeader();
                    if (recordLength > 4 && recordData[0] == 15 && recordData[1] == 0
                        && (recordData[2] == 4 || recordData[2] == 2) && recordData[3] == 240)
                    {
                        reader.SkipBytes(-(recordLength + 4));
                        break;
                    }
                    pending.Add(recordData);
                    available += recordLength;
                }
                // available has grown by each pending payload, so the part holds the rest of data
                // followed by those payloads in order.
                part = new byte[available];
                Array.Copy(data, offset, part, 0, data.Length - offset);
                available = data.Length - offset;
                for (int index = 0; index < pending.Count; index++)
                {
                    byte[] chunk = (byte[])pending[index];
                    Array.Copy(chunk, 0, part, available, chunk.Length);
                    available += chunk.Length;
                }
                parts.Add(part);
                return parts;
            }
            // Fewer than three remaining bytes cannot hold a length, so the split ends there.
            if (offset + 2 >= data.Length)
            {
                return parts;
            }
            // Example: a part with length 18 occupies 22 bytes, and the next part starts 22 bytes
            // later.
            length = BitConverter.ToUInt16(data, offset + 2);
            part = new byte[length + 4];
            Array.Copy(data, offset, part, 0, part.Length);
            parts.Add(part);
            offset += part.Length;
        }
        return parts;
    }

    /// <summary>
    /// Decides from the parts in tuh whether a picture is treated as an embedded object. At the
    /// first kind-9 part, it answers true when the length in bytes 2 and 3 exceeds the 16-bit value
    /// at 4 by exactly 6; otherwise it answers with bit 1 of byte 4 from an earlier kind-8 part.
    /// Example: length 20 with value 14 gives true. Without a kind-9 part the answer is false.
    /// </summary>
    internal bool HasContinuation(DrawingObject shape)
    {
        ArrayList records = shape.get_Link().tuh;
        bool flagged = false;
        if (records == null || records.Count == 0)
        {
            return false;
        }
        for (int index = 0; index < records.Count; index++)
        {
            byte[] record = (byte[])records[index];
            if (record[0] == 9)
            {
                int size = BitConverter.ToUInt16(record, 2);
                int expected = BitConverter.ToUInt16(record, 4) + 2;
                if (size - expected != 4)
                {
                    return flagged;
                }
                return true;
            }
            if (record[0] == 8 && record.Length > 4)
            {
                flagged = (record[4] & 2) != 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the embedded object's display name, source and object id from the parts in tuh. It
    /// then leaves only parts of other kinds in tuh, or null when none remain; kinds 0, 7, 8 and 9
    /// are consumed. A kind-8 flag outside 0, 1, 3, 5, 8 and 9 ends the method at once, and the
    /// mode-3 paths also return early; in both cases tuh is not replaced.
    /// </summary>
    internal void ParseFormatRecord(EmbeddedObject item)
    {
        ArrayList records = item.get_Link().tuh;
        if (records == null || records.Count == 0)
        {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = 0; index < records.Count; index++)
        {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0 || kind == 7)
            {
                continue;
            }
            if (kind == 8)
            {
                item.SetFlags(record[4]);
                byte flags = item.Flags();
                if (flags == 0 || flags == 1 || flags == 3 || flags == 5 || flags == 8 || flags == 9)
                {
                    continue;
                }
                return;
            }
            if (kind != 9)
            {
                kept.Add(record);
                continue;
            }
            // The layout of a kind-9 part depends on Flags from an earlier kind-8 part. For a flag
            // not listed below, the part is dropped without being read.
            int offset = 2;
            int length = BitConverter.ToUInt16(record, offset);
            byte mode = item.Flags();
            switch (mode)
            {
                case 0:
                case 1:
                case 5:
                case 8:
                case 9:
                {
                    // The 16-bit value at 4 locates the object id, which sits 6 bytes past it. The
                    // name's character count is at 18, and a flag byte at 20 selects UTF-16 (two
                    // bytes per character) or StringCodec's reading; the characters start at 21.
                    int idOffset = BitConverter.ToUInt16(record, offset + 2);
                    offset = 18;
                    int nameLength = BitConverter.ToUInt16(record, offset);
                    if (record[offset + 2] != 0)
                    {
                        item.SetDisplayName(Encoding.Unicode.GetString(record, offset + 3, nameLength * 2));
                    }
                    else
                    {
                        item.SetDisplayName(StringCodec.ReadUnicodeString(record, offset + 3, nameLength));
                    }
                    offset = idOffset + 6;
                    item.SetObjectId(BitConverter.ToInt32(record, offset));
                    break;
                }
                case 3:
                {
                    int innerLength = BitConverter.ToUInt16(record, offset + 2);
                    // When the inner length is 2 less than the part length, the part refers to the
                    // workbook's name collection through a 16-bit index at 13 and a 1-based 32-bit
                    // entry index at 15. Example: length 20 with inner length 18 takes this path,
                    // inner length 14 takes the inline-name path below, and any other value ends
                    // the method.
                    if (innerLength + 2 == length)
                    {
                        int nameIndex = BitConverter.ToInt16(record, 13);
                        int entryIndex = BitConverter.ToInt32(record, 15);
                        NameCollection names = workbook.rgg();
                        // An empty collection or an out-of-range index ends the method without
                        // setting an id, leaving tuh as it was.
                        if (names == null || names.Count == 0)
                        {
                            return;
                        }
                        if (nameIndex >= names.Count || nameIndex < 0)
                        {
                            return;
                        }
                        Hyperlink3 link = names.ahio(nameIndex);
                        if (link.BaseAddress() != null)
                        {
                            string address = null;
                            string source = null;
                            link.SplitAddress(out address, out source);
                            item.SetDisplayName(address);
                            item.SetSourceInfo(source, true, false);
                            item.SetObjectIndex(nameIndex);
                        }
                        // entryIndex counts from 1, so 1 selects the first entry.
                        CellRecord3 cell = (CellRecord3)link.Entries()[entryIndex - 1];
                        item.SetObjectId(cell.RawIndex());
                        return;
                    }
                    if (innerLength + 6 != length)
                    {
                        return;
                    }
                    offset = 18;
                    int nameLength = BitConverter.ToUInt16(record, offset);
                    if (record[offset + 2] != 0)
                    {
                        item.SetDisplayName(Encoding.Unicode.GetString(record, offset + 3, nameLength * 2));
                    }
                    else
                    {
                        item.SetDisplayName(StringCodec.ReadUnicodeString(record, offset + 3, nameLength));
                    }
                    offset = innerLength + 6;
                    item.SetObjectId(BitConverter.ToInt32(record, offset));
                    break;
                }
            }
        }
        if (kept.Count <= 0)
        {
            item.get_Link().tuh = null;
        }
        else
        {
            item.get_Link().tuh = kept;
        }
    }

    /// <summary>
    /// Reads Opacity and Caption2 for a picture from the parts in tuh without removing any part. A
    /// kind-8 part counts only when byte 2 is 2, and a value outside 0, 1, 3, 8 and 9 ends the
    /// scan. A kind-9 part with a non-zero value at 4 supplies the caption through EncodeSegment,
    /// from byte 12 with the character count at 6. When the caption starts with the text passed to
    /// StartsWith, its first character is dropped.
    /// </summary>
    internal void ParseStringRecord(PictureShape picture)
    {
        ArrayList records = picture.get_Link().tuh;
        if (records == null || records.Count == 0)
        {
            return;
        }
        for (int index = 0; index < records.Count; index++)
        {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0)
            {
                continue;
            }
            if (kind == 8)
            {
                if (record[2] != 2)
                {
                    continue;
                }
                picture.Opacity(record[4]);
                byte state = picture.Opacity();
                if (state == 0 || state == 1 || state == 3 || state == 8 || state == 9)
                {
                    continue;
                }
                return;
            }
            if (kind == 9)
            {
                int length = BitConverter.ToUInt16(record, 4);
                if (length == 0)
                {
                    continue;
                }
                int textLength = BitConverter.ToUInt16(record, 6);
                picture.Caption2(workbook.rfp().EncodeSegment(12, textLength, record, 0, 0, false));
                if (picture.Caption2() != null
                    && picture.Caption2().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
                {
                    picture.Caption2(picture.Caption2().Substring(1));
                }
            }
        }
    }

    /// <summary>
    /// Applies the controller's state, queue flag and image from the parts in tuh and keeps the
    /// rest. Parts are walked from last to first, so kept ends up in reverse order. If several
    /// kind-10 or kind-18 parts exist, the one nearest the start is applied last and wins.
    /// </summary>
    internal void ParseStyleRecord(VisibilityController controller)
    {
        ArrayList records = controller.get_Link().tuh;
        if (records == null || records.Count == 0)
        {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = records.Count - 1; index >= 0; index--)
        {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0)
            {
                continue;
            }
            if (kind == 10 || kind == 18)
            {
                // Byte 4 gives state 0, 1 or 2; any other value leaves the state unchanged. A
                // kind-18 part also carries bit 0 of byte 10, and a clear bit makes IsQueued true.
                byte state = record[4];
                switch (state)
                {
                    case 0:
                        controller.SetState(0);
                        break;
                    case 1:
                        controller.SetState((PriorityKind)1);
                        break;
                    case 2:
                        controller.SetState((PriorityKind)2);
                        break;
                }
                if (record[0] == 18)
                {
                    controller.IsQueued((record[10] & 1) == 0);
                }
                continue;
            }
            if (kind == 20)
            {
                // The image size is the single byte at 4, not a 16-bit value, and the image bytes
                // start at 10. Example: byte 4 = 12 copies bytes 10 to 21.
                int offset = 4;
                int size = record[offset];
                offset += 6;
                byte[] image = new byte[size];
                Array.Copy(record, offset, image, 0, size);
                controller.SetImageData(image);
                continue;
            }
            kept.Add(record);
        }
        // tuh ends up with only parts of kinds other than 0, 10, 18 and 20, in reverse order, or
        // null.
        if (kept.Count <= 0)
        {
            controller.get_Link().tuh = null;
        }
        else
        {
            controller.get_Link().tuh = kept;
        }
    }

    /// <summary>
    /// Same walk as ParseStyleRecord, for a DataItem. Kinds 0, 11 and 17 are dropped. Kinds 10 and
    /// 18 set the dirty flag from byte 4 being 1, and kind 18 also sets the locked state from a
    /// clear bit 0 of byte 10. Kind 20 supplies image bytes sized by byte 4, and the remaining
    /// parts are kept in reverse order.
    /// </summary>
    internal void ParseValidationRecord(DataItem item)
    {
        ArrayList records = item.get_Link().tuh;
        if (records == null || records.Count == 0)
        {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = records.Count - 1; index >= 0; index--)
        {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0 || kind == 11 || kind == 17)
            {
                continue;
            }
            if (kind == 10 || kind == 18)
            {
                item.SetDirtyFlag(record[4] == 1);
                if (record[0] == 18)
                {
                    item.SetLockedState((record[10] & 1) == 0);
                }
                continue;
            }
            if (kind == 20)
            {
                int offset = 4;
                int size = record[offset];
                offset += 6;
                byte[] image = new byte[size];
                Array.Copy(record, offset, image, 0, size);
                item.SetImageData(image);
                continue;
            }
            kept.Add(record);
        }
        if (kept.Count <= 0)
        {
            item.get_Link().tuh = null;
        }
        else
        {
            item.get_Link().tuh = kept;
        }
    }

    /// <summary>
    /// Decodes a kind-20 object's parts: kind 14 gives image data, and kind 19 gives binary data,
    /// index, hidden flag, default width and an optional list of strings. Nothing happens when
    /// anchor mode 1 in ParseProperties set the Flagged bit. Parts are walked last to first, and
    /// kinds other than 0, 12, 14 and 19 are kept in reverse order.
    /// </summary>
    internal void ParseNameRecord(SharedString item)
    {
        if (item.get_Context().aubk().Flagged())
        {
            return;
        }
        ArrayList records = item.get_Link().tuh;
        if (records == null || records.Count == 0)
        {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = records.Count - 1; index >= 0; index--)
        {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0 || kind == 12)
            {
                continue;
            }
            if (kind == 14)
            {
                int imageOffset = 4;
                // The image size is the 16-bit value at 4, and the image bytes follow at 10.
                int imageSize = BitConverter.ToUInt16(record, imageOffset);
                imageOffset += 6;
                byte[] image = new byte[imageSize];
                Array.Copy(record, imageOffset, image, 0, imageSize);
                item.SetImageData(image);
                continue;
            }
            if (kind != 19)
            {
                kept.Add(record);
                continue;
            }
            // The fields of a kind-19 part shift by dataLength when it is non-zero. With
            // dataLength 0, the stored index is at 8, its flag byte at 10, the width at 16, and
            // the strings begin at 24.
            int offset = 4;
            int dataLength = BitConverter.ToUInt16(record, offset);
            int count = record[offset + 2];
            offset += 2;
            if (dataLength != 0)
            {
                // count, the byte at 6, is the number of binary bytes copied from 12; the whole
                // dataLength is then skipped.
                byte[] binary = new byte[count];
                Array.Copy(record, offset + 6, binary, 0, count);
                item.BinaryData(binary);
                offset += dataLength;
            }
            offset += 2;
            // The stored index is 1-based; 0 means none and leaves the current index in place.
            int itemIndex = BitConverter.ToUInt16(record, offset) - 1;
            if (itemIndex >= 0)
            {
                item.SetIndex(itemIndex);
            }
            // A clear bit 3 of the flag byte makes IsHidden2 true, and a set bit 1 announces a
            // list of values.
            item.IsHidden2((record[offset + 2] & 8) == 0);
            bool hasValues = (record[offset + 2] & 2) != 0;
            offset += 6;
            item.DefaultWidth(BitConverter.ToUInt16(record, offset + 2));
            offset += 6;
            offset += 4;
            // The strings are read only when they are announced, no binary block was present,
            // count is non-zero and bytes remain; count is then the number of strings.
            if (!hasValues || dataLength != 0 || count == 0 || offset >= record.Length)
            {
                continue;
            }
            ArrayList values = new ArrayList();
            // Each string has a 16-bit character count and a flag byte: non-zero means UTF-16,
            // otherwise one ASCII byte per character. Example: count 3 with flag 0 reads 3 bytes
            // from offset + 3 and moves 6 bytes on. Reading stops early at the end of the part.
            for (int valueIndex = 0; valueIndex < count && offset < record.Length; valueIndex++)
            {
                int length = BitConverter.ToUInt16(record, offset);
                if (record[offset + 2] != 0)
                {
                    values.Add(Encoding.Unicode.GetString(record, offset + 3, length * 2));
                    offset += 3 + length * 2;
                }
                else
                {
                    values.Add(Encoding.ASCII.GetString(record, offset + 3, length));
                    offset += 3 + length;
                }
            }
            item.items = new string[values.Count];
            for (int valueIndex = 0; valueIndex < values.Count; valueIndex++)
            {
                item.items[valueIndex] = (string)values[valueIndex];
            }
        }
        if (kept.Count <= 0)
        {
            item.get_Link().tuh = null;
        }
        else
        {
            item.get_Link().tuh = kept;
        }
    }

    /// <summary>
    /// Decodes a FormulaRecord2's parts, walking from last to first. Kind 12 gives sheet index,
    /// offsets, format version, capacity and a shared flag; kind 14 gives image data; kind 19 gives
    /// encoded bytes, reference style and column indexes. It is skipped when the anchor is Flagged,
    /// and kinds other than 0, 12, 14 and 19 are kept in reverse order.
    /// </summary>
    internal void ParseDimensionRecord(FormulaRecord2 formula)
    {
        if (formula.get_Context().aubk().Flagged())
        {
            return;
        }
        ArrayList records = formula.get_Link().tuh;
        if (records == null || records.Count == 0)
        {
            return;
        }
        ArrayList kept = new ArrayList();
        for (int index = records.Count - 1; index >= 0; index--)
        {
            byte[] record = (byte[])records[index];
            byte kind = record[0];
            if (kind == 0)
            {
                continue;
            }
            if (kind == 12)
            {
                // Reads five 16-bit values at 8, 10, 12, 14 and 16, and the shared flag from a
                // clear bit 7 of byte 22.
                int position = 8;
                formula.SetSheetIndex(BitConverter.ToUInt16(record, position));
                formula.SetRowOffset2(BitConverter.ToUInt16(record, position + 2));
                formula.SetColumnOffset2(BitConverter.ToUInt16(record, position + 4));
                formula.SetFormatVersion(BitConverter.ToUInt16(record, position + 6));
                formula.SetBufferCapacity(BitConverter.ToUInt16(record, position + 8));
                formula.SetIsShared((record[position + 14] & 128) == 0);
                continue;
            }
            if (kind == 14)
            {
                int imageOffset = 4;
                int imageSize = BitConverter.ToUInt16(record, imageOffset);
                imageOffset += 6;
                byte[] image = new byte[imageSize];
                Array.Copy(record, imageOffset, image, 0, imageSize);
                formula.SetImageData(image);
                continue;
            }
            if (kind != 19)
            {
                kept.Add(record);
                continue;
            }
            // Same layout as the kind-19 part in ParseNameRecord: the count at 6 gives the encoded
            // byte count copied from 12, and dataLength shifts the rest. IsShared is set here too,
            // so whichever of the kind-12 and kind-19 parts lies nearer the start of tuh decides
            // it.
            int offset = 4;
            int dataLength = BitConverter.ToUInt16(record, offset);
            int count = record[offset + 2];
            offset += 2;
            if (dataLength != 0)
            {
                byte[] encoded = new byte[count];
                Array.Copy(record, offset + 6, encoded, 0, count);
                formula.SetEncodedFormula(encoded);
                offset += dataLength;
            }
            offset += 2;
            formula.SetIsShared((record[offset + 2] & 8) == 0);
            // Bits 4 and 5 select the reference style: 0, 16 and 32 map to styles 0, 1 and 2, and
            // 48 leaves the style unchanged.
            int style = record[offset + 2] & 48;
            if (style == 0)
            {
                formula.SetReferenceStyle(0);
            }
            else if (style == 16)
            {
                formula.SetReferenceStyle((AnchorKind)1);
            }
            else if (style == 32)
            {
                formula.SetReferenceStyle((AnchorKind)2);
            }
            // A 1-based column is applied only for style 0; a stored 0 means none.
            int column = BitConverter.ToUInt16(record, offset) - 1;
            if (column >= 0 && formula.GetReferenceStyle() == 0)
            {
                formula.ResetColumnIndexes(column);
            }
            offset += 6;
            int span = formula.GetSpanLength();
            // For the other styles, each non-zero byte among the next span bytes marks its
            // position as a column index. Example: span 4 with bytes 0, 1, 0, 1 yields indexes 1
            // and 3. The walk stops at the end of the part.
            if (formula.GetReferenceStyle() != 0)
            {
                formula.SetColumnIndexes(new ArrayList());
                for (int position = 0; position < span && offset + position < record.Length; position++)
                {
                    if (record[offset + position] != 0)
                    {
                        formula.GetColumnIndexes().Add((ushort)position);
                    }
                }
            }
        }
        if (kept.Count <= 0)
        {
            formula.get_Link().tuh = null;
        }
        else
        {
            formula.get_Link().tuh = kept;
        }
    }

    /// <summary>
    /// Copies the type-93 payload's common fields onto shape: the z-order from the 16-bit value at
    /// 6, which also raises the sheet's NextId, and five flags from bytes 8 and 9. For payloads
    /// longer than 26 bytes, the sub-records from offset 22 are split into tuh; shorter payloads
    /// leave tuh unchanged.
    /// </summary>
    private void ApplyShapeHeader(DrawingObject shape, byte[] header)
    {
        shape.ZOrder = BitConverter.ToUInt16(header, 6);
        if (shape.ZOrder > shape.Sheet.NextId)
        {
            shape.Sheet.NextId = shape.ZOrder;
        }
        shape.get_Link().Locked = (header[8] & 1) != 0;
        shape.get_Link().Enabled = (header[8] & 16) != 0;
        shape.get_Link().Dirty = (header[9] & 1) != 0;
        shape.get_Link().Hidden = (header[9] & 32) != 0;
        shape.get_Link().Printable = (header[9] & 64) != 0;
        if (header.Length > 26)
        {
            shape.get_Link().tuh = SplitContinuations(header, 22);
        }
    }

    /// <summary>
    /// Walks the tagged sub-records of data from position and fills shape's properties, anchors and
    /// group state. containerSize is set by a shape container (61444) and reduced by each record's
    /// body size plus its 8-byte header. The walk ends when containerSize reaches zero or data runs
    /// out, and its value is returned in remaining. A group container can replace shape with a new
    /// ShapeGroup2, so callers must use the returned object.
    /// </summary>
    private DrawingObject ParseProperties(out int remaining, DrawingObject shape, byte[] data, int position, byte[] header)
    {
        ApplyShapeHeader(shape, header);
        shape.get_Context().aubf().Clear();
        shape.get_Context().ClearSecondary();
        ShapeGroup2 group = null;
        int size = 0;
        int containerSize = 0;
        ushort propertyId = 0;
        int propertyValue = 0;
        // counted is false only for the step after a 61730 record whose properties went to an
        // earlier shape; that step is left out of the container count.
        bool counted = true;
        bool isGroup = false;
        int groupLength = 0;
        while (true)
        {
            ushort tag = BitConverter.ToUInt16(data, position + 2);
            switch (tag)
            {
                case 61443:
                    // Group container: its length plus 8 is charged against the enclosing group's
                    // budget, and the group's own budget is set to its body length. Only the
                    // header is skipped, so the records inside are parsed next.
                    isGroup = true;
                    groupLength = BitConverter.ToInt32(data, position + 4);
                    if (groupStack.Count != 0)
                    {
                        group = (ShapeGroup2)groupStack[groupStack.Count - 1];
                        group.SetGroupIndex(group.GroupIndex() - (8 + groupLength));
                    }
                    // A non-group object becomes a new ShapeGroup2 that gets the same header
                    // fields.
                    if (!(shape is ShapeGroup2))
                    {
                        shape = new ShapeGroup2(shapes);
                        ApplyShapeHeader(shape, header);
                    }
                    group = (ShapeGroup2)shape;
                    group.SetGroupIndex(groupLength);
                    groupStack.Add(group);
                    position += 8;
                    break;
                case 61444:
                    // Shape container: containerSize starts at body plus header, and with size 0
                    // the subtraction below removes just the header. Example: a body of 100 gives
                    // 108, then 100.
                    containerSize = BitConverter.ToInt32(data, position + 4) + 8;
                    size = 0;
                    if (groupStack.Count != 0)
                    {
                        group = (ShapeGroup2)groupStack[groupStack.Count - 1];
                        group.SetGroupIndex(group.GroupIndex() - containerSize);
                    }
                    position += 8;
                    break;
                case 61449:
                    // Group coordinates for the innermost open group, so a group must be on
                    // groupStack. Left and Right take the first x and y values; Top and Bottom
                    // take the width and height. Example: 100, 200, 600, 500 give Left 100, Right
                    // 200, Top 500, Bottom 300.
                    isGroup = true;
                    position += 8;
                    size = 16;
                    group = (ShapeGroup2)groupStack[groupStack.Count - 1];
                    group.GroupStyle().Left = BitConverter.ToInt32(data, position);
                    group.GroupStyle().Right = BitConverter.ToInt32(data, position + 4);
                    group.GroupStyle().Top = BitConverter.ToInt32(data, position + 8) - group.GroupStyle().Left;
                    group.GroupStyle().Bottom = BitConverter.ToInt32(data, position + 12) - group.GroupStyle().Right;
                    position += 16;
                    break;
                case 61450:
                    size = 8;
                    // The record's first 16-bit word shifted right by 4 gives the instance; two
                    // 32-bit values follow the 8-byte header.
                    shape.get_Context().aubl().SetInstance((short)(BitConverter.ToUInt16(data, position) >> 4));
                    position += 8;
                    shape.get_Context().aubl().Width = BitConverter.ToInt32(data, position);
                    shape.get_Context().aubl().OptionFlags = BitConverter.ToInt32(data, position + 4);
                    position += 8;
                    break;
                case 61451:
                {
                    // Property table: the instance gives the number of 6-byte entries (16-bit id,
                    // 32-bit value). Data for complex entries follows right after the last entry
                    // and is consumed in entry order.
                    int count = BitConverter.ToInt16(data, position) >> 4;
                    size = BitConverter.ToInt32(data, position + 4);
                    position += 8;
                    int complexOffset = position + count * 6;
                    int start = position;
                    for (int index = 0; index < count; index++)
                    {
                        propertyId = BitConverter.ToUInt16(data, position);
                        propertyValue = BitConverter.ToInt32(data, position + 2);
                        // Id 904 is skipped. An id with bit 15 clear holds its value inline; with
                        // bit 15 set, a non-zero value is the byte length of data at
                        // complexOffset.
                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                if (propertyId == 4)
                                {
                                    // Id 4 is converted from fixed point to degrees, negated when
                                    // exactly one of IsAutoFit and IsBestFit holds, and then moved
                                    // into the range 0 to 360. Example: 30 with one flag set
                                    // becomes -30, then 330.
                                    double angle = PropertySet2.FromFixed(propertyValue);
                                    if (shape.IsAutoFit() ^ shape.IsBestFit())
                                    {
                                        angle = -angle;
                                    }
                                    if (angle < 0d)
                                    {
                                        angle += 360d;
                                    }
                                    shape.get_Context().aubf().SetFloat(propertyId, (float)angle);
                                }
                                else
                                {
                                    shape.get_Context().aubf().Set(propertyId, (PropertyKind)0, (object)propertyValue);
                                }
                            }
                            else if (propertyValue != 0)
                            {
                                if (!PropertySet2.IsNamedProperty(propertyId, propertyValue))
                                {
                                    CheckLength(data, complexOffset, propertyValue);
                                    byte[] value = new byte[propertyValue];
                                    Array.Copy(data, complexOffset, value, 0, propertyValue);
                                    shape.get_Context().aubf().Set(propertyId, (PropertyKind)4, value);
                                    complexOffset += propertyValue;
                                }
                                else
                                {
                                    // Named-property data starts with a 6-byte header: the element
                                    // count at 0 and the element size at 4, where a size of 65520
                                    // is taken as 4. Six is added to the stored length unless it
                                    // already equals count × size + 6. Example: 3 elements of 4
                                    // bytes with value 12 give 18, while a value of 18 stays 18.
                                    int elementSize = BitConverter.ToUInt16(data, complexOffset + 4);
                                    if (elementSize == 65520)
                                    {
                                        elementSize = 4;
                                    }
                                    int arraySize = BitConverter.ToUInt16(data, complexOffset) * elementSize;
                                    if (arraySize == propertyValue)
                                    {
                                        propertyValue += 6;
                                    }
                                    else if (arraySize + 6 != propertyValue)
                                    {
                                        propertyValue += 6;
                                    }
                                    CheckLength(data, complexOffset, propertyValue);
                                    byte[] value = new byte[propertyValue];
                                    Array.Copy(data, complexOffset, value, 0, propertyValue);
                                    shape.get_Context().aubf().Set(propertyId, (PropertyKind)5, value);
                                    complexOffset += propertyValue;
                                }
                            }
                        }
                        position += 6;
                    }
                    // size is what the table actually used, entries plus complex data, which may
                    // differ from the declared body length read above.
                    size = complexOffset - start;
                    position = complexOffset;
                    break;
                }
                case 61455:
                {
                    position += 8;
                    size = 16;
                    // Child anchor inside a group. The group is taken one level lower when shape
                    // is itself a group, since its own entry is on top. Index and Level store the
                    // origin; Span and Count store the width and height.
                    if (!(shape is ShapeGroup2))
                    {
                        group = (ShapeGroup2)groupStack[groupStack.Count - 1];
                    }
                    else
                    {
                        group = (ShapeGroup2)groupStack[groupStack.Count - 2];
                    }
                    int left = BitConverter.ToInt32(data, position);
                    shape.get_Context().aubk().Index(left);
                    int top = BitConverter.ToInt32(data, position + 4);
                    shape.get_Context().aubk().Level(top);
                    left = BitConverter.ToInt32(data, position + 8) - left;
                    shape.get_Context().aubk().Span(left);
                    top = BitConverter.ToInt32(data, position + 12) - top;
                    shape.get_Context().aubk().Count(top);
                    position += 16;
                    break;
                }
                case 61456:
                {
                    // Client anchor with an 18-byte body: two mode bytes, then 16 bytes of
                    // position. A SheetContext owner reads four 32-bit values. A worksheet owner
                    // reads eight 16-bit values, with Index and Span capped at
                    // RowFormat.DefaultWidth and Count at RowFormat.DefaultHeight.
                    size = 18;
                    position += 10;
                    if (IsTableOwner)
                    {
                        shape.get_Context().aubk().Index(BitConverter.ToInt32(data, position));
                        shape.get_Context().aubk().Level(BitConverter.ToInt32(data, position + 4));
                        shape.get_Context().aubk().Span(BitConverter.ToInt32(data, position + 8));
                        shape.get_Context().aubk().Count(BitConverter.ToInt32(data, position + 12));
                    }
                    else
                    {
                        shape.get_Context().aubk().Margin(BitConverter.ToUInt16(data, position));
                        shape.get_Context().aubk().Index(BitConverter.ToUInt16(data, position + 2));
                        if (shape.get_Context().aubk().Index() > RowFormat.DefaultWidth)
                        {
                            shape.get_Context().aubk().Index((int)RowFormat.DefaultWidth);
                        }
                        shape.get_Context().aubk().Height(BitConverter.ToUInt16(data, position + 4));
                        shape.get_Context().aubk().Level(BitConverter.ToUInt16(data, position + 6));
                        shape.get_Context().aubk().Padding(BitConverter.ToUInt16(data, position + 8));
                        shape.get_Context().aubk().Span(BitConverter.ToUInt16(data, position + 10));
                        if (shape.get_Context().aubk().Span() > RowFormat.DefaultWidth)
                        {
                            shape.get_Context().aubk().Span((int)RowFormat.DefaultWidth);
                        }
                        shape.get_Context().aubk().Width(BitConverter.ToUInt16(data, position + 12));
                        shape.get_Context().aubk().Count(BitConverter.ToUInt16(data, position + 14));
                        if (shape.get_Context().aubk().Count() > RowFormat.DefaultHeight)
                        {
                            shape.get_Context().aubk().Count((int)RowFormat.DefaultHeight);
                        }
                    }
                    shape.get_Context().aubk().Kind((ScaleMode)2);
                    position += 16;
                    // After both advances, position is 26 past the record start, so position - 18
                    // is the first body byte, the mode byte. Mode 1 also sets Flagged, which makes
                    // ParseNameRecord and ParseDimensionRecord return early.
                    byte anchorMode = data[position - 18];
                    switch (anchorMode)
                    {
                        case 1:
                            shape.get_Context().aubk().DefaultKind = (ScaleMode)2;
                            shape.get_Context().aubk().Flagged(true);
                            break;
                        case 2:
                            shape.get_Context().aubk().DefaultKind = (ScaleMode)1;
                            break;
                        case 3:
                            shape.get_Context().aubk().DefaultKind = 0;
                            break;
                        default:
                            shape.get_Context().aubk().DefaultKind = (ScaleMode)2;
                            break;
                    }
                    break;
                }
                case 61457:
                    size = 0;
                    position += 8;
                    break;
                case 61730:
                {
                    int count = BitConverter.ToInt16(data, position) >> 4;
                    DrawingObject target = shape;
                    // A 61730 table met while containerSize is still 0, as when it is the first
                    // record of this call, is applied to the last shape already in the collection.
                    // That step is then left out of the container count.
                    if (containerSize == 0 && shapes.Count != 0)
                    {
                        target = shapes.trj(shapes.Count - 1);
                        counted = false;
                    }
                    size = BitConverter.ToInt32(data, position + 4);
                    position += 8;
                    int valueOffset = position + count * 6;
                    for (int index = 0; index < count; index++)
                    {
                        propertyId = BitConverter.ToUInt16(data, position);
                        propertyValue = BitConverter.ToInt32(data, position + 2);
                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                target.get_Context().aubi().Set(propertyId, (PropertyKind)0, (object)propertyValue);
                            }
                            else if (propertyValue != 0)
                            {
                                if (!PropertySet2.IsNamedProperty(propertyId, propertyValue))
                                {
                                    CheckLength(data, valueOffset, propertyValue);
                                    byte[] value = new byte[propertyValue];
                                    Array.Copy(data, valueOffset, value, 0, propertyValue);
                                    target.get_Context().aubi().Set(propertyId, (PropertyKind)4, value);
                                    valueOffset += propertyValue;
                                }
                                else
                                {
                                    // Named arrays here use the stored element size without the
                                    // 65520 rule of tag 61451, and 6 is added unless the length
                                    // already equals count × size + 6.
                                    int arraySize = BitConverter.ToUInt16(data, valueOffset) * BitConverter.ToUInt16(data, valueOffset + 4);
                                    if (arraySize + 6 != propertyValue)
                                    {
                                        propertyValue += 6;
                                    }
                                    CheckLength(data, valueOffset, propertyValue);
                                    byte[] value = new byte[propertyValue];
                                    Array.Copy(data, valueOffset, value, 0, propertyValue);
                                    target.get_Context().aubi().Set(propertyId, (PropertyKind)5, value);
                                    valueOffset += propertyValue;
                                }
                            }
                        }
                        position += 6;
                    }
                    position = valueOffset;
                    break;
                }
                default:
                {
                    // Records with other tags are stored whole, header included, in Chunks;
                    // CheckLength rejects a length that runs past data.
                    size = BitConverter.ToInt32(data, position + 4);
                    CheckLength(data, position, size + 8);
                    byte[] blob = new byte[size + 8];
                    Array.Copy(data, position, blob, 0, blob.Length);
                    shape.get_Context().Chunks().Add(blob);
                    position += 8 + size;
                    break;
                }
            }
            // After an uncounted step, the walk ends with remaining 0 at the end of data;
            // otherwise counting resumes with the next record.
            if (!counted)
            {
                if (position == data.Length)
                {
                    remaining = 0;
                    return shape;
                }
                counted = true;
                continue;
            }
            // Example: containerSize 100 after a property table with a 36-byte body leaves 100 -
            // 44 = 56.
            containerSize -= size + 8;
            if (containerSize == 0 || position == data.Length)
            {
                break;
            }
        }
        // A non-group object of Mode 0 that carries property 16644 is parsed again from the start
        // as a PictureShape, and that picture is returned instead.
        if (isGroup || (int)shape.Mode() != 0 || !shape.get_Context().aubf().Contains((ushort)16644))
        {
            remaining = containerSize;
            return shape;
        }
        PictureShape picture = new PictureShape(shapes);
        shape = picture;
        int pictureSize = 0;
        shape = ParseProperties(out pictureSize, shape, data, 0, recordData);
        remaining = pictureSize;
        return shape;
    }

    /// <summary>
    /// Reads the next type 60 or 236 record as continued drawing data for shape. Property tables
    /// (61730) go into shape's secondary set, a 61453 record on a kind-3 or kind-30 shape leads to
    /// its text being read, a 61445 block is copied into the cache, and any other tag ends the
    /// walk. A record that opens a container completes shape: shape is added, groups are closed,
    /// and the next object is built from this record.
    /// </summary>
    private DrawingObject ReadTrailingRecords(DrawingObject shape)
    {
        recordType = reader.ReadUInt16(headerBuffer);
        if (recordType != 236 && recordType != 60)
        {
            reader.SkipBytes(-2);
            return shape;
        }
        ReadRecordHeader();
        byte[] data = recordData;
        int position = 0;
        while (position + 2 < data.Length)
        {
            ushort tag = BitConverter.ToUInt16(data, position + 2);
            switch (tag)
            {
                case 61443:
                case 61444:
                    CloseGroups(shape);
                    // The new container's object record must follow; if it does not, the record is
                    // pushed back and shape is returned as it stands.
                    recordType = reader.ReadUInt16(headerBuffer);
                    if (recordType != 93)
                    {
                        reader.SkipBytes(-2);
                        return shape;
                    }
                    ReadRecordHeader();
                    shapes.AddRaw(shape, null);
                    CloseGroups(shape);
                    // The type-93 kind byte picks the class for the next object, whose drawing
                    // data is this record's payload.
                    return CreateShape(data, position, MapRecordKind(recordData[4]));
                case 61445:
                {
                    // recordData still holds the same payload as data at this point.
                    int blockSize = BitConverter.ToInt32(recordData, position + 4) + 8;
                    if (blockSize != 0)
                    {
                        byte[] block = new byte[blockSize];
                        CopyAcross(0, position, block, 0, blockSize);
                        shapes.Writer.Cache().Data = block;
                    }
                    return shape;
                }
                case 61453:
                {
                    ShapeKind mode = shape.Mode();
                    if (mode == (ShapeKind)3)
                    {
                        // skipLeading is false because the record ApplyText would skip is the one
                        // being walked here.
                        ApplyText(shape, ((SectionLink)shape).GetProps(), false);
                        return shape;
                    }
                    if (mode == (ShapeKind)30)
                    {
                        ApplyText(shape, ((ParagraphFormat)shape).GetProps(), false);
                        return shape;
                    }
                    break;
                }
                case 61730:
                {
                    // Parsed like tag 61730 in ParseProperties, but always into this shape.
                    int count = BitConverter.ToInt16(data, position) >> 4;
                    position += 8;
                    int valueOffset = position + count * 6;
                    for (int index = 0; index < count; index++)
                    {
                        ushort propertyId = BitConverter.ToUInt16(data, position);
                        int propertyValue = BitConverter.ToInt32(data, position + 2);
                        if (propertyId != 904)
                        {
                            if ((propertyId & 32768) == 0)
                            {
                                shape.get_Context().aubi().Set(propertyId, (PropertyKind)0, (object)propertyValue);
                            }
                            else if (propertyValue != 0)
                            {
                                if (!PropertySet2.IsNamedProperty(propertyId, propertyValue))
                                {
                                    CheckLength(data, valueOffset, propertyValue);
                                    byte[] value = new byte[propertyValue];
                                    Array.Copy(data, valueOffset, value, 0, propertyValue);
                                    shape.get_Context().aubi().Set(propertyId, (PropertyKind)4, value);
                                    valueOffset += propertyValue;
                                }
                                else
                                {
                                    int arraySize = BitConverter.ToUInt16(data, valueOffset) * BitConverter.ToUInt16(data, valueOffset + 4);
                                    if (arraySize + 6 != propertyValue)
                                    {
                                        propertyValue += 6;
                                    }
                                    CheckLength(data, valueOffset, propertyValue);
                                    byte[] value = new byte[propertyValue];
                                    Array.Copy(data, valueOffset, value, 0, propertyValue);
                                    shape.get_Context().aubi().Set(propertyId, (PropertyKind)5, value);
                                    valueOffset += propertyValue;
                                }
                            }
                        }
                        position += 6;
                    }
                    position = valueOffset;
                    break;
                }
                default:
                    return shape;
            }
        }
        return shape;
    }

    /// <summary>
    /// Reads a type-438 text record and the type-60 records after it into text. Kind and alignment
    /// come from the two halves of byte 0, the dirty flag from bit 1 of byte 1, and the mode from
    /// byte 2. The 16-bit values at 10, 12 and 16 give the character count, the formatting-run
    /// bytes and an image. The characters are read from as many type-60 records as needed, and one
    /// more type-60 record supplies the fonts.
    /// </summary>
    private void ApplyText(DrawingObject shape, RangeSegmenter text, bool skipLeading)
    {
        if (skipLeading)
        {
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType != 236 && recordType != 60)
            {
                reader.SkipBytes(-2);
                return;
            }
            recordLength = reader.ReadUInt16(headerBuffer);
            reader.SkipBytes(recordLength);
        }
        recordType = reader.ReadUInt16(headerBuffer);
        if (recordType != 438)
        {
            reader.SkipBytes(-2);
            return;
        }
        ReadRecordHeader();
        // Bits 1 to 3 of byte 0 select Kind and bits 4 to 7 select Alignment; values not listed
        // leave the current setting. Example: byte 0 = 0x24 gives 2 for both, so Kind and
        // Alignment both become ItemKind 1.
        switch ((recordData[0] & 15) >> 1)
        {
            case 1:
                text.Kind((ItemKind)7);
                break;
            case 2:
                text.Kind((ItemKind)1);
                break;
            case 3:
                text.Kind((ItemKind)8);
                break;
            case 4:
                text.Kind((ItemKind)6);
                break;
            case 7:
                text.Kind((ItemKind)3);
                break;
        }
        switch ((recordData[0] & 240) >> 4)
        {
            case 1:
                text.Alignment((ItemKind)9);
                break;
            case 2:
                text.Alignment((ItemKind)1);
                break;
            case 3:
                text.Alignment(0);
                break;
            case 4:
                text.Alignment((ItemKind)6);
                break;
            case 7:
                text.Alignment((ItemKind)3);
                break;
        }
        text.IsDirty = (recordData[1] & 2) != 0;
        switch (recordData[2])
        {
            case 0:
                text.Mode((BlendMode)2);
                break;
            case 1:
                text.Mode((BlendMode)3);
                break;
            case 2:
                text.Mode((BlendMode)1);
                break;
            case 3:
                text.Mode(0);
                break;
        }
        int textLength = BitConverter.ToUInt16(recordData, 10);
        int runsLength = BitConverter.ToUInt16(recordData, 12);
        // A non-zero value at 16 marks an image whose actual size is the 16-bit value at 18; the
        // image bytes start at 24.
        int imageLength = BitConverter.ToUInt16(recordData, 16);
        if (imageLength != 0)
        {
            imageLength = BitConverter.ToUInt16(recordData, 18);
            byte[] image = new byte[imageLength];
            Array.Copy(recordData, 24, image, 0, imageLength);
            shape.SetImageData(image);
        }
        // With no characters, a one-byte type-60 record and one more type-60 record are expected
        // and skipped. A mismatch rewinds only what was read: 2 bytes after a type, 4 after a type
        // and a length.
        if (textLength == 0)
        {
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType != 60)
            {
                reader.SkipBytes(-2);
                return;
            }
            recordLength = reader.ReadUInt16(headerBuffer);
            if (recordLength != 1)
            {
                reader.SkipBytes(-4);
                return;
            }
            reader.SkipBytes(1);
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType != 60)
            {
                reader.SkipBytes(-2);
                return;
            }
            recordLength = reader.ReadUInt16(headerBuffer);
            reader.SkipBytes(recordLength);
            return;
        }
        string content = "";
        // textLength counts characters. A record whose first byte is non-zero holds UTF-16 and
        // contributes (recordLength - 1) / 2 characters; otherwise it contributes recordLength -
        // 1. Example: 10 characters can come from a UTF-16 record of 13 bytes (6 characters) and
        // an 8-bit record of 5 bytes (4 characters).
        while (textLength != 0)
        {
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType != 60)
            {
                // The text must continue in type-60 records; any other type throws IOException.
                throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            }
            ReadRecordHeader();
            if (recordData[0] != 0)
            {
                content += Encoding.Unicode.GetString(recordData, 1, recordLength - 1);
                textLength -= (recordLength - 1) / 2;
            }
            else
            {
                content += StringCodec.ReadUnicodeString(recordData, 1, recordLength - 1);
                textLength -= recordLength - 1;
            }
        }
        text.Text(content);
        recordType = reader.ReadUInt16(headerBuffer);
        if (recordType != 60)
        {
            throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        ReadRecordHeader();
        // runsLength counts 8-byte runs. With more than two runs (24 bytes or more), each run
        // except the last gets a segment from its own start to the next run's start, and the last
        // run only closes the one before it. With two runs or fewer, the first run's font covers
        // the whole text.
        if (runsLength / 8 > 2)
        {
            for (int position = 0; position < recordLength - 8; position += 8)
            {
                int start = BitConverter.ToUInt16(recordData, position);
                int end = BitConverter.ToUInt16(recordData, position + 8);
                CellReference segment = text.FindOrAddSegment(start, end - start);
                int fontIndex = BitConverter.ToUInt16(recordData, position + 2);
                // Font indexes above 4 are reduced by one before the lookup in workbook.rht(), so
                // index 5 reads entry 4; indexes past the end of the list are ignored.
                if (fontIndex > 4)
                {
                    fontIndex--;
                }
                if (fontIndex < workbook.rht().Count)
                {
                    segment.Target().CopyFrom((FontInfo2)workbook.rht()[fontIndex]);
                }
            }
            return;
        }
        int index = BitConverter.ToUInt16(recordData, 2);
        if (index > 4)
        {
            index--;
        }
        if (index < workbook.rht().Count)
        {
            text.Range().CopyFrom((FontInfo2)workbook.rht()[index]);
        }
    }

    /// <summary>
    /// Copies count bytes into target from offset in recordData, reading continuation records when
    /// the current payload runs out and restarting at restartOffset in each. It returns the offset
    /// just past the last byte copied in the final record. count - targetOffset is the number of
    /// bytes still needed, which holds when target is filled from targetOffset 0, as both callers
    /// do. Example: recordLength 100, offset 60, count 100 copies 40 bytes, then takes the
    /// remaining 60 from the start of an 80-byte continuation and returns 60.
    /// </summary>
    private int CopyAcross(int restartOffset, int offset, byte[] target, int targetOffset, int count)
    {
        if (offset + count <= recordLength)
        {
            Array.Copy(recordData, offset, target, targetOffset, count);
            offset += count;
            return offset;
        }
        while (offset + (count - targetOffset) > recordLength)
        {
            int chunk = recordLength - offset;
            Array.Copy(recordData, offset, target, targetOffset, chunk);
            targetOffset += chunk;
            ReadContinuation();
            offset = restartOffset;
        }
        int rest = count - targetOffset;
        Array.Copy(recordData, offset, target, targetOffset, rest);
        offset += rest;
        return offset;
    }

    /// <summary>
    /// Replaces recordData with the next record, which must be type 60, 235 or 236; any other type
    /// throws a CriteriaException. An empty record is passed over by reading again.
    /// </summary>
    private void ReadContinuation()
    {
        recordType = reader.ReadUInt16(headerBuffer);
        ushort type = recordType;
        if (type != 60 && type != 235 && type != 236)
        {
            throw new CriteriaException((StatusCode)18, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        ReadRecordHeader();
        if (recordLength == 0)
        {
            ReadContinuation();
        }
    }

    /// <summary>
    /// Stores the collection and hands it to the owner: a SheetContext receives it through
    /// SetShapes, and any other owner is cast to Worksheet2, which throws InvalidCastException for
    /// other types.
    /// </summary>
    private void SetShapes(ShapeCollection collection)
    {
        shapes = collection;
        if (owner is SheetContext)
        {
            SheetContext context = (SheetContext)owner;
            context.SetShapes(collection);
            return;
        }
        Worksheet2 sheet = (Worksheet2)owner;
        sheet.SetSorting(collection);
    }

    /// <summary>
    /// Throws ArgumentException unless offset and length are non-negative and the range fits inside
    /// data. Comparing length with data.Length - offset avoids the int overflow that offset +
    /// length could produce.
    /// </summary>
    private static void CheckLength(byte[] data, int offset, int length)
    {
        if (length < 0 || offset < 0 || offset > data.Length || length > data.Length - offset)
        {
            throw new ArgumentException();
        }
    }

    /// <summary>
    /// Loads the current record's payload after its two-byte type has been read, taking the length
    /// from the parser's Flags. Every caller reads the type first, and code reading recordData
    /// relies on it holding the record loaded last.
    /// </summary>
    internal void ReadRecordHeader()
    {
        parser.ReadRecordPayload(reader);
        recordData = parser.RecordData();
        recordLength = parser.Flags;
    }
}
