/*
 * Decodes binary record payloads into spreadsheet objects: drawing-object property lists, packed
 * color values, style records carrying fill, border, alignment and font settings, and sort
 * settings with their sort keys. ReadRichValue is the shared color decoder, used directly by
 * ParseRecords and through ReadShapeRecord for border edges. ParseRecords and ParseSheetRecords
 * both work on the shared payload buffer that ReadPayload fills, and ParseSheetRecords also pulls
 * follow-on records from the stream through recordId and headerBuffer. ParseRecords appends each
 * decoded style to aeny's style list, which is the list ParseSheetRecords checks sort-key style
 * indexes against.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class SheetRecordParser
{
    #region reading
    /// <summary>
    /// Reads up to count property entries starting at offset. Each entry has a one-byte field id at
    /// offset, a 16-bit size at offset+2 and its value from offset+4. Offset is passed by reference
    /// and moved past every entry read, so the caller resumes after the last one. Reading stops
    /// early once offset reaches the end of data. Unrecognized field ids are skipped without a
    /// node, so the result can hold fewer than count nodes.
    /// </summary>
    private RecordCollection3 ReadDrawingObject(byte[] data, ref int offset, int count)
    {
        RecordCollection3 nodes = new RecordCollection3();

        for (int index = 0; index < count; index++)
        {
            if (offset >= data.Length)
            {
                break;
            }

            FieldId field = (FieldId)data[offset];
            DrawingNode node = new DrawingNode();
            node.Field = field;
            // Offset moves by size alone, so size is taken as the full entry length measured from
            // the field id byte.
            int size = BitConverter.ToUInt16(data, offset + 2);

            switch (field)
            {
                case FieldId.FillPattern:
                case FieldId.FontColor:
                    // The three bytes are red, green and blue, and the three-argument FromArgb
                    // gives an opaque color (alpha 255).
                    node.Value = Color.FromArgb(data[offset + 4], data[offset + 5], data[offset + 6]);
                    break;
                case FieldId.ForegroundColor:
                case FieldId.BackgroundColor:
                case FieldId.TopBorderColor:
                case FieldId.BottomBorderColor:
                case FieldId.LeftBorderColor:
                case FieldId.RightBorderColor:
                case FieldId.DiagonalBorderColor:
                case FieldId.TextColor:
                    node.Value = this.ReadPropertyValue(data, offset + 4);
                    break;
                case FieldId.Gradient:
                    {
                        // The gradient value starts with a flag byte that chooses between a path
                        // gradient and an angled linear gradient.
                        int position = offset + 4;
                        FillStyle fillStyle = new FillStyle(null, null);
                        node.Value = fillStyle;

                        // Nonzero flag means a path gradient: 4 bytes and then 8 more are passed
                        // over before the four rectangle doubles.
                        if (data[position] != 0)
                        {
                            position += 4;
                            fillStyle.fill = new BoxLayout();
                            fillStyle.BoxFill().Orientation = Orientation4.Path;
                            position += 8;
                            // Rectangle edges are fractions scaled by 100000 and truncated, so 0.5
                            // is stored as 50000 and 0.333333 as 33333.
                            fillStyle.BoxFill().Left = (int)(BitConverter.ToDouble(data, position) * 100000d);
                            fillStyle.BoxFill().Right = (int)(BitConverter.ToDouble(data, position + 8) * 100000d);
                            fillStyle.BoxFill().Top = (int)(BitConverter.ToDouble(data, position + 16) * 100000d);
                            fillStyle.BoxFill().Bottom = (int)(BitConverter.ToDouble(data, position + 24) * 100000d);
                            position += 32;
                        }
                        else
                        {
                            fillStyle.fill = new AngleFill();
                            position += 4;
                            // The angle double is scaled by 6000, so 45.0 is stored as 270000.
                            fillStyle.AngleFill().Angle = (int)(BitConverter.ToDouble(data, position) * 6000d);
                            position += 8;
                            fillStyle.AltBox().Left = (int)(BitConverter.ToDouble(data, position) * 100000d);
                            fillStyle.AltBox().Right = (int)(BitConverter.ToDouble(data, position + 8) * 100000d);
                            fillStyle.AltBox().Top = (int)(BitConverter.ToDouble(data, position + 16) * 100000d);
                            fillStyle.AltBox().Bottom = (int)(BitConverter.ToDouble(data, position + 24) * 100000d);
                            position += 32;
                        }

                        // Both branches consume 4 + 8 + 32 = 44 bytes, so the stop count always
                        // sits 48 bytes past the entry's start (offset + 4 + 44).
                        int stopCount = BitConverter.ToInt32(data, position);
                        position += 4;
                        for (int stopIndex = 0; stopIndex < stopCount; stopIndex++)
                        {
                            // Each stop takes 22 bytes: 6 for the color type and value, 8 for the
                            // position double and 8 for the level double.
                            ColorEntry stop = new ColorEntry(fillStyle.Stops());
                            stop.Color.UsesAlpha(false);
                            fillStyle.Stops().Add(stop);

                            // The color type byte sits at position and its value at position+2. An
                            // unknown type leaves the color mode unset, but the stop still
                            // consumes its full 22 bytes.
                            switch (data[position])
                            {
                                case 1:
                                    stop.Color.SetMode(ColorMode.Indexed, BitConverter.ToInt32(data, position + 2));
                                    break;
                                case 2:
                                    // The three bytes are packed as red, green, blue, so 255, 128,
                                    // 0 gives 16711680 + 32768 + 0 = 16744448.
                                    stop.Color.SetMode(ColorMode.Rgb, (data[position + 2] << 16) + (data[position + 3] << 8) + data[position + 4]);
                                    break;
                                case 3:
                                    stop.Color.SetMode(ColorMode.Theme, BitConverter.ToInt32(data, position + 2));
                                    break;
                            }

                            position += 6;
                            // The stored position is a fraction turned into a percentage, so 0.25
                            // becomes 25.
                            stop.SetPosition(BitConverter.ToDouble(data, position) * 100d);
                            position += 8;
                            stop.Color.Level(BitConverter.ToDouble(data, position));
                            position += 8;
                        }
                        break;
                    }
                case FieldId.FontScheme:
                    node.Value = (int)data[offset + 4];
                    break;
                case FieldId.Indent:
                    node.Value = BitConverter.ToInt16(data, offset + 4);
                    break;
                default:
                    // The continue skips the Add below, so unknown fields are dropped, yet offset
                    // still moves past them and the entry still counts toward count.
                    offset += size;
                    continue;
            }

            offset += size;
            nodes.Add(node);
        }

        return nodes;
    }

    /// <summary>
    /// Decodes the color at offset with ReadRichValue and then the line style code from payload at
    /// offset+8. The ignore flag that comes back is not used.
    /// </summary>
    internal void ReadShapeRecord(ShapeBorderEdge format, byte[] data, int offset)
    {
        bool isIgnored = false;
        format.ColorValue = this.ReadRichValue(data, offset, out isIgnored);
        offset += 8;
        format.Pattern(ByteCodec.ToLineStyle(payload[offset]));
    }

    /// <summary>
    /// Decodes an 8-byte color record. The type sits in bits 1 to 7 of the first byte and an index
    /// in the second byte. A signed 16-bit level at +2 is divided by 32767, so 32767 gives 1.0 and
    /// -16384 gives about -0.5. RGB bytes follow at +4 to +6. isIgnored becomes true only for type
    /// 4.
    /// </summary>
    internal ColorSpec ReadRichValue(byte[] data, int offset, out bool isIgnored)
    {
        isIgnored = false;
        ColorSpec color = new ColorSpec(false);
        color.Level(BitConverter.ToInt16(data, offset + 2) / 32767d);
        // Masking with 254 drops bit 0 before the shift, so a first byte of 5 (binary 101) gives
        // type 2, and 4 gives type 2 as well.
        int type = (data[offset] & 254) >> 1;

        switch (type)
        {
            case 1:
                // Index values below 64 are stored as indexed colors. 64 and above mark the color
                // as relative and store no index.
                if (data[offset + 1] < 64)
                {
                    color.SetMode(ColorMode.Indexed, (int)data[offset + 1]);
                }
                else
                {
                    color.IsRelative(true);
                }
                break;
            case 2:
                // Offset is a local copy here, so moving it to the RGB bytes does not affect the
                // caller.
                offset += 4;
                color.SetMode(ColorMode.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
                break;
            case 3:
                if (data[offset + 1] < 64)
                {
                    color.SetMode(ColorMode.Theme, (int)data[offset + 1]);
                }
                else
                {
                    color.IsRelative(true);
                }
                break;
            case 4:
                isIgnored = true;
                break;
            default:
                // Type 0 and types above 4 are treated as relative colors, the same as
                // out-of-range indexes.
                color.IsRelative(true);
                break;
        }

        return color;
    }

    /// <summary>
    /// Loads the next record into payload and builds a style record around aeny. Bit 1 of byte 12
    /// sets Enabled, and a 16-bit entry count sits at byte 16. Each entry then has a 16-bit type, a
    /// 16-bit size and a value at +4. Position moves by size, so size covers the entry header too.
    /// The finished record.Source is appended to aeny's style list.
    /// </summary>
    private void ParseRecords(BinaryStreamReader reader)
    {
        ReadPayload(reader);
        WrapperRecord record = new WrapperRecord(aeny);
        // The diagonal flags are set by entry types 13 and 14. Type 10 applies its border only if
        // one of them appeared earlier in the list, so entry order matters. If both are set, the
        // upward diagonal takes the border.
        bool diagonalUp = false;
        bool diagonalDown = false;
        record.Enabled = (payload[12] & 2) != 0;
        int position = 16;
        int count = BitConverter.ToInt16(payload, position);
        position += 2;
        // Ignore flags returned by ReadRichValue are overwritten on each call and never checked.
        bool isIgnored = false;

        for (int index = 0; index < count; index++)
        {
            int type = BitConverter.ToInt16(payload, position);
            int size = BitConverter.ToInt16(payload, position + 2);

            switch (type)
            {
                case 0:
                    record.Source.Effect(ByteCodec.ToPattern(payload[position + 4]));
                    break;
                case 1:
                    record.Source.BackgroundFill = this.ReadRichValue(payload, position + 4, out isIgnored);
                    // The change flags record which properties this style sets explicitly, apart
                    // from what it inherits.
                    record.Source.SetChangeFlag(NodeFlag.BackgroundColor);
                    break;
                case 2:
                    record.Source.ForegroundFill = this.ReadRichValue(payload, position + 4, out isIgnored);
                    record.Source.SetChangeFlag(NodeFlag.ForegroundColor);
                    break;
                case 5:
                    // Font properties go to the object returned by Snapshot(), while fill, border
                    // and alignment properties go to Source.
                    record.Snapshot().FontColor = this.ReadRichValue(payload, position + 4, out isIgnored);
                    record.Source.SetChangeFlag(NodeFlag.FontColor);
                    break;
                case 6:
                    this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.Top], payload, position + 4);
                    break;
                case 7:
                    this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.Bottom], payload, position + 4);
                    break;
                case 8:
                    this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.Left], payload, position + 4);
                    break;
                case 9:
                    this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.Right], payload, position + 4);
                    break;
                case 10:
                    if (diagonalUp)
                    {
                        this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.DiagonalUp], payload, position + 4);
                    }
                    else if (diagonalDown)
                    {
                        this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.DiagonalDown], payload, position + 4);
                    }
                    break;
                // Types 11 and 12 apply the same border data to two opposite edges at once.
                case 11:
                    this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.Top], payload, position + 4);
                    this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.Bottom], payload, position + 4);
                    break;
                case 12:
                    this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.Left], payload, position + 4);
                    this.ReadShapeRecord(record.Source.TextBody()[BorderEdge.Right], payload, position + 4);
                    break;
                case 13:
                    diagonalUp = payload[position + 4] == 1;
                    break;
                case 14:
                    diagonalDown = payload[position + 4] == 1;
                    break;
                case 15:
                    record.Source.Location(ByteCodec.ToHorizontalAlignment(payload[position + 4]));
                    break;
                case 16:
                    record.Source.Placement(ByteCodec.ToVerticalAlignment(payload[position + 4]));
                    break;
                case 17:
                    record.Source.Rotation((int)payload[position + 4]);
                    break;
                case 18:
                    record.Source.Transparency((int)BitConverter.ToInt16(payload, position + 4));
                    break;
                case 19:
                    // A value of 1 selects left-to-right and 2 selects right-to-left. Any other
                    // value falls back to the context-based mode.
                    switch (payload[position + 4])
                    {
                        case 1:
                            record.Source.Mode(BorderStyle6.LeftToRight);
                            break;
                        case 2:
                            record.Source.Mode(BorderStyle6.RightToLeft);
                            break;
                        default:
                            record.Source.Mode(BorderStyle6.Context);
                            break;
                    }
                    break;
                case 20:
                    record.Source.HasShadow(payload[position + 4] != 0);
                    break;
                case 22:
                    record.Source.IsLinked(payload[position + 4] != 0);
                    break;
                case 24:
                    record.Snapshot().SetName(BinarySerializer.ReadShortString(payload, position + 4), RecordFlags.None);
                    break;
                case 25:
                    record.Snapshot().Weight((int)BitConverter.ToInt16(payload, position + 4));
                    break;
                case 26:
                    record.Snapshot().Underline(ByteCodec.ToUnderline(BitConverter.ToInt16(payload, position + 4)));
                    break;
                case 27:
                    // Values other than 1 and 2 leave both superscript and subscript unchanged.
                    switch (payload[position + 4])
                    {
                        case 1:
                            record.Snapshot().IsSuperscript(true);
                            break;
                        case 2:
                            record.Snapshot().IsSubscript(true);
                            break;
                    }
                    break;
                case 28:
                    record.Snapshot().IsItalic(payload[position + 4] != 0);
                    break;
                case 29:
                    record.Snapshot().IsStrikeout(payload[position + 4] != 0);
                    break;
                case 34:
                    record.Snapshot().CharSet(payload[position + 4]);
                    break;
                case 35:
                    record.Snapshot().Family(payload[position + 4]);
                    break;
                case 36:
                    record.Snapshot().Size((int)BitConverter.ToInt16(payload, position + 4));
                    break;
                case 37:
                    record.Snapshot().Scheme(ByteCodec.ToFontScheme(payload[position + 4]));
                    break;
                case 38:
                    record.Source.Text(BinarySerializer.ReadShortString(payload, position + 4));
                    break;
                case 41:
                    record.Source.Level2((int)BitConverter.ToInt16(payload, position + 4));
                    break;
                case 43:
                    record.Source.IsEnabled(payload[position + 4] != 0);
                    break;
                case 44:
                    record.Source.IsEditable(payload[position + 4] != 0);
                    break;
                default:
                    // Unknown entry types are passed over by their size and leave the record
                    // unchanged.
                    break;
            }

            position += size;
        }

        aeny.Styles().Add(record.Source);
    }

    /// <summary>
    /// Expects payload to already hold the sort header record. In byte 12, bit 0 selects column
    /// sorting, bit 1 case sensitivity and bit 2 sets the label. The range follows from byte 14,
    /// and the number of key records to read follows at byte 30. Key records are then read from the
    /// stream one by one, and each one becomes one or more FormulaReference entries appended to the
    /// sorter.
    /// </summary>
    private void ParseSheetRecords(GridSorter sorter, BinaryStreamReader reader)
    {
        sorter.IsColumnSort((payload[12] & 1) != 0);
        sorter.IsCaseSensitive((payload[12] & 2) != 0);
        if ((payload[12] & 4) != 0)
        {
            sorter.Label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        }

        CellRange7 range = default(CellRange7);
        range.StartRow = BitConverter.ToInt32(payload, 14);
        range.StartColumn = BitConverter.ToUInt16(payload, 18);
        range.EndRow = BitConverter.ToUInt16(payload, 22);
        range.EndColumn = BitConverter.ToUInt16(payload, 26);
        sorter.AttachSource(range);

        // Remaining is decremented before each read, so a key record of unknown kind still uses up
        // one of the announced records.
        int remaining = BitConverter.ToInt32(payload, 30);
        while (remaining > 0)
        {
            remaining--;
            recordId = reader.ReadUInt16(headerBuffer);
            if (recordId != 2175)
            {
                // Stepping back two bytes puts the record id back into the stream, so the caller
                // reads it again as the start of the next record.
                reader.SeekRelative(-2);
                return;
            }

            ReadPayload(reader);
            ushort flags = BitConverter.ToUInt16(payload, 12);
            FormulaReference reference = new FormulaReference(sorter);

            // Bits 1 to 4 of flags pick the key kind and bit 0 marks descending order, so flags of
            // 3 mean kind 1, descending.
            switch ((flags >> 1) & 15)
            {
                case 0:
                    {
                        string label = null;
                        // The length counts characters. A nonzero byte 42 means UTF-16 text (two
                        // bytes per character), and otherwise ASCII, with the text starting at
                        // byte 43. A length of 0 leaves the label null.
                        int length = BitConverter.ToInt32(payload, 38);
                        if (length > 0)
                        {
                            if (payload[42] != 0)
                            {
                                label = Encoding.Unicode.GetString(payload, 43, length * 2);
                            }
                            else
                            {
                                label = Encoding.ASCII.GetString(payload, 43, length);
                            }
                        }
                        reference.SetLabel(label);
                        break;
                    }
                case 1:
                    {
                        int styleIndex = BitConverter.ToInt32(payload, 30);
                        // The index is checked against aeny's style list. When it is out of range,
                        // the reference is still appended but carries no style.
                        if (styleIndex > -1 && styleIndex < aeny.Styles().Count)
                        {
                            SheetShape shape = new SheetShape(sorter.Sheet.Workbook());
                            shape.CopyFrom(sorter.Sheet.Workbook().Styles()[styleIndex]);
                            reference.SetFirstReferenceKind(shape);
                        }
                        break;
                    }
                case 2:
                    {
                        int styleIndex = BitConverter.ToInt32(payload, 30);
                        if (styleIndex > -1 && styleIndex < aeny.Styles().Count)
                        {
                            SheetShape shape = new SheetShape(sorter.Sheet.Workbook());
                            shape.CopyFrom(sorter.Sheet.Workbook().Styles()[styleIndex]);
                            reference.SetSecondReferenceKind(shape);
                        }
                        break;
                    }
                case 3:
                    // The first value is converted to an icon set and the second is passed
                    // alongside it.
                    reference.SetRange(ErrorConverter.ToIconSet(BitConverter.ToInt32(payload, 30)), BitConverter.ToInt32(payload, 34));
                    break;
                default:
                    // The continue skips everything below, so a key of unknown kind is never
                    // appended to the sorter.
                    continue;
            }

            if ((flags & 1) != 0)
            {
                reference.SetTarget(CellTarget.Descending);
            }
            sorter.AppendEntry(reference);

            int current;
            int last;
            // Filtered() decides whether the key's span comes from bytes 14 and 18 or from bytes
            // 22 and 26.
            if (sorter.Filtered())
            {
                current = BitConverter.ToInt32(payload, 14);
                last = BitConverter.ToInt32(payload, 18);
            }
            else
            {
                current = BitConverter.ToInt32(payload, 22);
                last = BitConverter.ToInt32(payload, 26);
            }

            // One entry is added per position from current through last. With current 2 and last
            // 4, entries get orders 2, 3 and 4, the last two as copies of the first. If last is
            // not above current, only the first entry exists.
            reference.SetSortOrder(current);
            while (current < last)
            {
                current++;
                FormulaReference copy = new FormulaReference(sorter);
                copy.CopyFrom(reference);
                copy.SetSortOrder(current);
                sorter.AppendEntry(copy);
            }
        }
    }

    /// <summary>
    /// Returns the payload array itself, so changes made by the caller are visible to this parser.
    /// </summary>
    internal byte[] GetData()
    {
        return this.payload;
    }

    /// <summary>
    /// Returns the recordLength field.
    /// </summary>
    internal ushort GetVersion()
    {
        return this.recordLength;
    }
    #endregion
}
