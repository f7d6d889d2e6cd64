/*
 * Reads a stream of variable-length binary records and turns the colours, fonts, fills, border
 * sets, style formats, cell formats, named styles, property-list cell records and names it finds
 * into entries in the workbook context. ReadRecords first runs ReadPaletteColors over the stream,
 * rewinds to position 0, then sends each record type to a reader that parses its length-prefixed
 * payload into intermediate lists held in fields. When record 279 arrives, BuildIndexTable
 * registers the collected fonts, style formats and cell formats in the context, stores
 * position-to-index maps in the model, and then rescales column widths. A format record lands in
 * whichever list the last 617 or 626 marker chose, and the border, fill and font lists must be
 * complete before BuildIndexTable reads them by position.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SheetRecordReader
{
    private Workbook2 workbook;
    private WorkbookContext context;
    private BinaryBufferReader reader;
    private WorkbookPackageReader packageReader;
    /// <summary>
    /// Intermediate lists filled in record order; a list position is the number that format records
    /// use to refer to an entry (BorderTop into fonts, BorderRight into fills, BorderBottom into
    /// borders).
    /// </summary>
    private ArrayList fonts;
    private ArrayList fills;
    private ArrayList borders;
    /// <summary>
    /// styleFormats and cellFormats receive CellFormat8 entries from ReadFormatRecords, depending
    /// on the last 617 or 626 marker.
    /// </summary>
    private ArrayList styleFormats;
    private ArrayList cellFormats;
    /// <summary>
    /// IndexRange entries whose FirstIndex ties a label to a style-format position; FindNameEntry
    /// searches them.
    /// </summary>
    private ArrayList nameEntries;
    /// <summary>
    /// Scratch state shared by every reader: the last record type, the last skipped length and the
    /// most recent payload. Each reader overwrites buffer, so a payload must be used before the
    /// next read.
    /// </summary>
    private int recordType;
    private int recordLength;
    private byte[] buffer;
    /// <summary>
    /// Receives the font map (Pending) and the cell-format map (Sheets) built by BuildIndexTable.
    /// </summary>
    private RecordIndex model;

    /// <summary>
    /// Takes the workbook, its context and the model from the package reader. The lists start empty
    /// and are never cleared afterwards, so they accumulate across calls to ReadRecords.
    /// </summary>
    internal SheetRecordReader(WorkbookPackageReader packageReader)
    {
        this.packageReader = packageReader;
        this.workbook = packageReader.Workbook;
        this.context = this.workbook.Sheets();
        this.fonts = new ArrayList();
        this.fills = new ArrayList();
        this.nameEntries = new ArrayList();
        this.styleFormats = new ArrayList();
        this.cellFormats = new ArrayList();
        this.borders = new ArrayList();
        this.model = packageReader.Model;
    }

    /// <summary>
    /// Makes two passes over input. ReadPaletteColors scans from the current position until record
    /// 279 or 474. The position is then reset to 0, and the main loop handles every record until
    /// 279.
    /// </summary>
    internal void ReadRecords(BinaryBufferReader input)
    {
        this.reader = input;
        this.ReadPaletteColors();
        this.reader.Position = 0;
        // Set by the 617 and 626 marker records and passed to each later 47 record. A 47 record is
        // only valid after one of these markers, because before that formats is null and
        // ReadFormatRecords adds to it.
        ArrayList formats = null;
        bool isCellFormat = false;
        while (true)
        {
            // Each record starts with a variable-length type. Readers for known types consume
            // their own length prefix through ReadPrefixedBytes, and skipped types read the length
            // here.
            this.recordType = this.reader.ReadVarInt();
            int type = this.recordType;
            switch (type)
            {
                case 43:
                    this.ReadObjectRecords();
                    break;
                case 44:
                    this.ReadDefinedNames();
                    break;
                case 45:
                    this.ReadChartFormat();
                    break;
                case 46:
                    this.ReadConditionalFormats();
                    break;
                case 47:
                    this.ReadFormatRecords(formats, isCellFormat);
                    break;
                case 48:
                    this.ReadNameEntries();
                    break;
                case 279:
                    // Record 279 ends the stream: one byte is skipped and the collected lists are
                    // committed. This return is the loop's only normal exit.
                    this.reader.Skip(1L);
                    this.BuildIndexTable();
                    return;
                case 507:
                    this.ReadCellRecord();
                    break;
                case 508:
                    this.ReadObjectNames();
                    break;
                case 510:
                    this.ReadNamedStyle();
                    break;
                case 617:
                    // Marker 617 sends later 47 records into cellFormats with isCellFormat true;
                    // its own payload is skipped.
                    this.recordLength = this.reader.ReadVarUInt();
                    this.reader.Skip(this.recordLength);
                    formats = this.cellFormats;
                    isCellFormat = true;
                    break;
                case 626:
                    // Marker 626 sends later 47 records into styleFormats with isCellFormat false,
                    // which makes ReadFormatRecords invert the applied-flag bits.
                    this.recordLength = this.reader.ReadVarUInt();
                    this.reader.Skip(this.recordLength);
                    formats = this.styleFormats;
                    isCellFormat = false;
                    break;
                default:
                    // Any other type is skipped by its length, so unknown records do not break the
                    // parse.
                    this.recordLength = this.reader.ReadVarUInt();
                    this.reader.Skip(this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Commits the parsed lists in a fixed order: fonts, then style formats, then cell formats,
    /// then column widths. Cell formats look up their parent in styleIndexes, so style formats must
    /// be committed first.
    /// </summary>
    internal void BuildIndexTable()
    {
        // Pending maps each font's position in the file to the value font.Index() returns after
        // AddFont; for example the third parsed font has key 2.
        this.model.Pending = new Hashtable();
        for (int i = 0; i < this.fonts.Count; i++)
        {
            FontInfo2 font = (FontInfo2)this.fonts[i];
            this.context.AddFont(font);
            this.model.Pending.Add(i, font.Index());
        }

        CellFormatRecords records = this.context.rhv();
        // Maps a style-format position to its index in the context. Cell formats consult it below
        // through ColorIndex.
        Hashtable styleIndexes = new Hashtable(this.styleFormats.Count);
        for (int i = 0; i < this.styleFormats.Count; i++)
        {
            CellFormat8 source = (CellFormat8)this.styleFormats[i];
            CellFormat7 style = new CellFormat7(this.context);
            // A style starts with flags 0, not merged and sheet index -1. FillCellFormat is then
            // called with isCellFormat false, so it copies only the groups whose applied flag is
            // set.
            style.Flags(0);
            this.FillCellFormat(source, style, false);
            style.SetMerged(false);
            style.SheetIndex(-1);
            // Style position 0 always takes the fixed value from RecordTableEnumerator.b, whatever
            // its name entry says. Other positions take the label of the first name entry whose
            // FirstIndex equals i, and a label equal to that fixed value is replaced by a fresh
            // result of the same call.
            IndexRange entry = this.FindNameEntry(i);
            string name = null;
            if (i == 0)
            {
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            }
            else if (entry != null)
            {
                name = entry.Label;
                if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
                {
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                }
            }

            // A style with no name gets the value returned by context.rfl as its index.
            if (name == null)
            {
                styleIndexes[i] = this.context.rfl(style);
            }
            else
            {
                style.SetText(name);
                // The name matching the fixed value gets flags 252 and overwrites record slot 0,
                // so it maps to index 0. Any other name maps to the index that
                // FindOrAppendReference returns.
                if (name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
                {
                    style.Flags(252);
                    records.SetRecordAt(0, style);
                    styleIndexes[i] = 0;
                }
                else
                {
                    styleIndexes[i] = this.context.rhv().FindOrAppendReference(style);
                }
            }
        }

        // Maps each cell-format position to its record index; it replaces any earlier map.
        this.packageReader.Model.Sheets = new Hashtable(this.cellFormats.Count);
        for (int i = 0; i < this.cellFormats.Count; i++)
        {
            CellFormat8 source = (CellFormat8)this.cellFormats[i];
            int parentIndex = 0;
            // ColorIndex holds a parent style position, and only positive values are looked up.
            // The value must be a key already in styleIndexes, because unboxing the null that a
            // missing key returns throws.
            if (source.ColorIndex > 0)
            {
                parentIndex = (int)styleIndexes[(int)source.ColorIndex];
            }
            CellFormat7 format = new CellFormat7(this.context);
            format.Flags(0);
            // Cell formats are marked merged and given their parent before FillCellFormat copies
            // every group with isCellFormat true.
            format.SetMerged(true);
            format.SheetIndex(parentIndex);
            this.FillCellFormat(source, format, true);
            // Cell format 0 overwrites record slot 15 and is passed to context.rfz. Its parent is
            // then reset to 0, and it maps to 15. Every other format is appended and maps to the
            // index Append returns.
            if (i != 0)
            {
                int index = records.Append(format);
                this.packageReader.Model.Sheets.Add(i, index);
            }
            else
            {
                records.SetRecordAt(15, format);
                this.context.rfz(format);
                format.SheetIndex(0);
                this.packageReader.Model.Sheets.Add(0, 15);
            }
        }
        // Runs last, after every font and format is registered.
        this.UpdateColumnWidths();
    }

    /// <summary>
    /// Computes one scale factor from rif() and rig() and stores it in the format table of every
    /// sheet in the context.
    /// </summary>
    private void UpdateColumnWidths()
    {
        WorkbookContext sheets = this.workbook.Sheets();
        sheets.rih();
        // Integer division truncates, so width is the multiple of 8 just above rif()*8 + rig().
        // For example rif()=7 and rig()=5 give (61/8 + 1)*8 = 64 and a ratio of (64-5)/7 ≈ 8.43,
        // while a sum of exactly 64 gives 72. A zero rif() makes the double division give Infinity
        // or NaN instead of throwing.
        int width = ((sheets.rif() * 8 + sheets.rig()) / 8 + 1) * 8;
        double ratio = (double)(width - sheets.rig()) / (double)sheets.rif();
        for (int i = 0; i < sheets.Count; i++)
        {
            Allocator allocator = sheets.rgm(i).jvi();
            allocator.FormatTable().Scale = ratio;
        }
    }

    /// <summary>
    /// Copies a CellFormat8 onto a CellFormat7 in six groups, each guarded by an applied flag. With
    /// isCellFormat true every group is copied; otherwise only the flagged groups are. After each
    /// group, a Has setter stores a source flag whether or not the copy ran.
    /// </summary>
    internal void FillCellFormat(CellFormat8 source, CellFormat7 target, bool isCellFormat)
    {
        if (isCellFormat || source.IsPatternSet)
        {
            // Only a positive RotationAngle is applied, so zero leaves Indent untouched.
            if (source.RotationAngle > 0)
            {
                target.Indent(source.RotationAngle);
            }
            target.VerticalAlignment(source.Alignment);
            target.Alignment(source.VerticalAlignment);
            target.Rotation(source.IndentLevel);
            target.IsShrunk(source.WrapText);
            target.IsUnderlined(source.IsShrinkToFit);
            target.ReadingOrder(source.Font);
        }
        target.HasLeftBorder(source.IsPatternSet);

        if (isCellFormat || source.IsBorderSet)
        {
            // BorderBottom is a position in the borders list built by ReadConditionalFormats. A
            // value out of range throws ArgumentOutOfRangeException from ArrayList, and an edge
            // left null is skipped.
            StyleBundle border = (StyleBundle)this.borders[source.BorderBottom];
            if (border.right != null)
            {
                this.ApplyBorder(target.Annotation2().ysb((BorderEdge)1), border.right);
            }
            if (border.bottom != null)
            {
                this.ApplyBorder(target.Annotation2().ysb((BorderEdge)2), border.bottom);
            }
            if (border.left != null)
            {
                this.ApplyBorder(target.Annotation2().ysb((BorderEdge)4), border.left);
            }
            if (border.top != null)
            {
                this.ApplyBorder(target.Annotation2().ysb((BorderEdge)8), border.top);
            }
            // The center edge goes to (BorderEdge)16 when visible is set and to (BorderEdge)32
            // when enabled is set, so one parsed edge can feed both.
            if (border.center != null)
            {
                if (border.visible)
                {
                    this.ApplyBorder(target.Annotation2().ysb((BorderEdge)16), border.center);
                }
                if (border.enabled)
                {
                    this.ApplyBorder(target.Annotation2().ysb((BorderEdge)32), border.center);
                }
            }
        }
        target.HasRightBorder(source.IsBorderSet);

        if (isCellFormat || source.IsNumberFormatSet)
        {
            // BorderRight is a position in the fills list from ReadChartFormat; the fill's pattern
            // and both of its colour values are transferred.
            SessionState2 fill = (SessionState2)this.fills[source.BorderRight];
            target.PatternKind(fill.Parent);
            target.FillProps.CopyFrom(fill.Left);
            target.amhr.CopyFrom(fill.Right);
        }
        target.HasDiagonal(source.IsFontSet);

        if (isCellFormat || source.IsNumberFormatSet)
        {
            // BorderTop is a position in the fonts list from ReadObjectRecords, and that entry is
            // passed to Rules().CopyFrom.
            target.Rules().CopyFrom((FontInfo2)this.fonts[source.BorderTop]);
        }
        target.HasBottomBorder(source.IsNumberFormatSet);

        if (isCellFormat || source.IsStyleApplied)
        {
            // BorderLeft is used both as the key for GetFieldName and as the stored TagId.
            target.Name2(this.workbook.Sheets().GetFieldName(source.BorderLeft));
            target.TagId(source.BorderLeft);
        }
        target.HasTopBorder(source.IsStyleApplied);

        if (isCellFormat || source.IsProtectionSet)
        {
            target.IsLocked(source.IsHidden);
            target.IsItalic(source.IsLocked);
        }
        target.HasPattern(source.IsProtectionSet);
    }

    /// <summary>
    /// Moves one parsed border edge onto a target: the colour value from options and the style code
    /// from store.
    /// </summary>
    private void ApplyBorder(BorderFormat border, SessionState state)
    {
        border.line.CopyFrom(state.options);
        border.Style(state.store);
    }

    /// <summary>
    /// Reads two consecutive sized strings, starting at offset 4, into the text and base name of
    /// the rix() collection.
    /// </summary>
    private void ReadObjectNames()
    {
        ObjectNameCollection names = this.context.rix();
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        int offset = 4;
        names.SetText(BinaryCodec.ReadSizedString(this.buffer, offset));
        // The offset advance assumes a 4-byte length followed by two bytes per character. A null
        // first string counts as only its 4-byte prefix. For example, a 5-character text moves
        // offset from 4 to 4 + 4 + 10 = 18.
        if (names.Text() == null)
        {
            offset += 4;
        }
        else
        {
            offset += 4 + names.Text().Length * 2;
        }
        names.SetBaseName(BinaryCodec.ReadSizedString(this.buffer, offset));
    }

    /// <summary>
    /// Registers an entry named by the sized string at offset 6, and sets two flags from bits 2 and
    /// 4 of byte 0. It then reads nested records itself, passing each 512 to ReadStyleEntry and
    /// skipping others by length.
    /// </summary>
    private void ReadNamedStyle()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        string name = BinaryCodec.ReadSizedString(this.buffer, 6);
        int index = this.context.rix().AddEntryPlain(name);
        NamedStyle style = this.context.rix().Item(index);
        style.SetIsEnabled((this.buffer[0] & 2) != 0);
        style.SetIsLocked((this.buffer[0] & 4) != 0);
        // This loop owns the stream until record 511, so the nested records never reach the
        // ReadRecords switch. One byte after 511 is skipped, the same way ReadRecords handles 279.
        while (true)
        {
            this.recordType = this.reader.ReadVarInt();
            int type = this.recordType;
            if (type == 511)
            {
                this.reader.Skip(1L);
                return;
            }
            if (type == 512)
            {
                this.ReadStyleEntry(style);
            }
            else
            {
                this.recordLength = this.reader.ReadVarUInt();
                this.reader.Skip(this.recordLength);
            }
        }
    }

    /// <summary>
    /// The payload holds three 32-bit integers: a kind code at 0 converted by
    /// CellErrorKindFromCode, then Index at 4 and valueIndex at 8. A new EntryList6 is passed to
    /// SetEntries on every call, before the entry is added.
    /// </summary>
    private void ReadStyleEntry(NamedStyle style)
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        style.SetEntries(new EntryList6(style));
        int kind = BitConverter.ToInt32(this.buffer, 0);
        int index = BitConverter.ToInt32(this.buffer, 4);
        int valueIndex = BitConverter.ToInt32(this.buffer, 8);
        // Any exception while building or adding the entry is discarded, and the style is left
        // without that entry.
        try
        {
            CellReference2 entry = new CellReference2(style.Entries(), ContentTypeCatalog.CellErrorKindFromCode(kind));
            entry.Index = index;
            entry.valueIndex = valueIndex;
            style.Entries().AddEntry(entry);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Parses a property-list record. Bit 128 of byte 1 sets IsEnabled, a 16-bit count at offset 4
    /// gives the number of properties, and the properties start at offset 6. Each property has a
    /// 16-bit kind, a 16-bit size and its value at +4. The finished wrapper.Inner is passed to
    /// context.rgy().adrv.
    /// </summary>
    internal void ReadCellRecord()
    {
        ContextWrapper wrapper = new ContextWrapper(this.context);
        // Properties 13 and 14 set these flags, and property 10 uses them only if they came
        // earlier in the list. Edge 32 wins when both are set, and property 10 is ignored when
        // neither is set.
        bool hasUpEdge = false;
        bool hasDownEdge = false;
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        wrapper.IsEnabled = (this.buffer[1] & 128) != 0;
        int offset = 4;
        int count = BitConverter.ToInt16(this.buffer, offset);
        offset += 2;
        bool flag = false;
        ShapeTemplate template = new ShapeTemplate();
        // Gradient stops from property 4 are collected here and attached after the loop, once
        // every property has been read.
        ArrayList positions = new ArrayList(4);
        ArrayList colors = new ArrayList(4);
        for (int i = 0; i < count; i++)
        {
            int kind = BitConverter.ToInt16(this.buffer, offset);
            int size = BitConverter.ToInt16(this.buffer, offset + 2);
            switch (kind)
            {
                case 0:
                    wrapper.Inner.PatternKind(ContentTypeCatalog.NumberFormatIdFromCode(this.buffer[offset + 4]));
                    break;
                case 1:
                    wrapper.Inner.FillProps = this.ReadOptionalValue(this.buffer, offset + 4, out flag);
                    wrapper.Inner.amij((RecordKind4)34);
                    break;
                case 2:
                    wrapper.Inner.amhr = this.ReadOptionalValue(this.buffer, offset + 4, out flag);
                    wrapper.Inner.amij((RecordKind4)35);
                    break;
                case 3:
                    {
                        // Gradient types 0 and 1 both assign the same RecordTableEnumerator.b
                        // result; any other type leaves Pattern unchanged.
                        int gradientType = BitConverter.ToInt32(this.buffer, offset + 4);
                        if (gradientType == 0)
                        {
                            template.Pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
                        }
                        else if (gradientType == 1)
                        {
                            template.Pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
                        }
                        // The angle is stored as a double and truncated to an int, so 45.9 becomes
                        // 45.
                        template.Angle = (int)BitConverter.ToDouble(this.buffer, offset + 8);
                        template.ScaleX = BitConverter.ToDouble(this.buffer, offset + 16);
                        template.ScaleY = BitConverter.ToDouble(this.buffer, offset + 24);
                        template.SkewX = BitConverter.ToDouble(this.buffer, offset + 32);
                        template.SkewY = BitConverter.ToDouble(this.buffer, offset + 40);
                        wrapper.Inner.amij((RecordKind4)35);
                        break;
                    }
                case 4:
                    {
                        // A stop's value skips two bytes after the header: the position is a
                        // double at +6 and its colour value is at +14.
                        double position = BitConverter.ToDouble(this.buffer, offset + 6);
                        ColorValue2 color = this.ReadOptionalValue(this.buffer, offset + 14, out flag);
                        positions.Add(position);
                        colors.Add(color);
                        break;
                    }
                case 5:
                    wrapper.Content().formatData = this.ReadOptionalValue(this.buffer, offset + 4, out flag);
                    wrapper.Inner.amij((RecordKind4)16);
                    break;
                case 6:
                    // Properties 6 to 12 map to border edges: 6 to 4, 7 to 8, 8 to 1, 9 to 2, 11
                    // to 64 and 12 to 63. Property 10 depends on flags 13 and 14.
                    this.ReadTextStyle(wrapper.Inner.Annotation2().ysb((BorderEdge)4), this.buffer, offset + 4);
                    break;
                case 7:
                    this.ReadTextStyle(wrapper.Inner.Annotation2().ysb((BorderEdge)8), this.buffer, offset + 4);
                    break;
                case 8:
                    this.ReadTextStyle(wrapper.Inner.Annotation2().ysb((BorderEdge)1), this.buffer, offset + 4);
                    break;
                case 9:
                    this.ReadTextStyle(wrapper.Inner.Annotation2().ysb((BorderEdge)2), this.buffer, offset + 4);
                    break;
                case 10:
                    if (hasUpEdge)
                    {
                        this.ReadTextStyle(wrapper.Inner.Annotation2().ysb((BorderEdge)32), this.buffer, offset + 4);
                    }
                    else if (hasDownEdge)
                    {
                        this.ReadTextStyle(wrapper.Inner.Annotation2().ysb((BorderEdge)16), this.buffer, offset + 4);
                    }
                    break;
                case 11:
                    this.ReadTextStyle(wrapper.Inner.Annotation2().ysb((BorderEdge)64), this.buffer, offset + 4);
                    break;
                case 12:
                    this.ReadTextStyle(wrapper.Inner.Annotation2().ysb((BorderEdge)63), this.buffer, offset + 4);
                    break;
                case 13:
                    hasUpEdge = this.buffer[offset + 4] == 1;
                    break;
                case 14:
                    hasDownEdge = this.buffer[offset + 4] == 1;
                    break;
                case 15:
                    wrapper.Inner.VerticalAlignment(ContentTypeCatalog.PatternTypeFromAlternateCode(this.buffer[offset + 4]));
                    break;
                case 16:
                    wrapper.Inner.Alignment(ContentTypeCatalog.PatternTypeFromCode(this.buffer[offset + 4]));
                    break;
                case 17:
                    wrapper.Inner.Rotation(this.buffer[offset + 4]);
                    break;
                case 18:
                    wrapper.Inner.Indent(BitConverter.ToInt16(this.buffer, offset + 4));
                    break;
                case 19:
                    switch (this.buffer[offset + 4])
                    {
                        case 1:
                            wrapper.Inner.ReadingOrder((LockMode)1);
                            break;
                        case 2:
                            wrapper.Inner.ReadingOrder((LockMode)2);
                            break;
                        default:
                            wrapper.Inner.ReadingOrder(0);
                            break;
                    }
                    break;
                case 20:
                    wrapper.Inner.IsShrunk(this.buffer[offset + 4] != 0);
                    break;
                case 22:
                    wrapper.Inner.IsUnderlined(this.buffer[offset + 4] != 0);
                    break;
                case 24:
                    wrapper.Content().SetNameMode(BinaryCodec.ReadShortString(this.buffer, offset + 4), 0);
                    break;
                case 25:
                    wrapper.Content().Weight = BitConverter.ToInt16(this.buffer, offset + 4);
                    break;
                case 26:
                    wrapper.Content().SetUnderlineKind(ContentTypeCatalog.ReferenceTypeFromCode(BitConverter.ToInt16(this.buffer, offset + 4)));
                    break;
                case 27:
                    switch (this.buffer[offset + 4])
                    {
                        case 1:
                            wrapper.Content().IsSuperscript(true);
                            break;
                        case 2:
                            wrapper.Content().IsSubscript(true);
                            break;
                    }
                    break;
                case 28:
                    wrapper.Content().SetIsItalic(this.buffer[offset + 4] != 0);
                    break;
                case 29:
                    wrapper.Content().SetIsStrikeout(this.buffer[offset + 4] != 0);
                    break;
                case 34:
                    wrapper.Content().CharSet = this.buffer[offset + 4];
                    break;
                case 35:
                    wrapper.Content().FontFamily = this.buffer[offset + 4];
                    break;
                case 36:
                    wrapper.Content().HeightTwips = BitConverter.ToInt16(this.buffer, offset + 4);
                    break;
                case 37:
                    wrapper.Content().StyleName = ContentTypeCatalog.GetCompressionLabel(this.buffer[offset + 4]);
                    break;
                case 38:
                    wrapper.Inner.Name2(BinaryCodec.ReadShortString(this.buffer, offset + 4));
                    break;
                case 41:
                    wrapper.Inner.TagId(BitConverter.ToInt16(this.buffer, offset + 4));
                    break;
                case 43:
                    wrapper.Inner.IsLocked(this.buffer[offset + 4] != 0);
                    break;
                case 44:
                    wrapper.Inner.IsItalic(this.buffer[offset + 4] != 0);
                    break;
            }
            // size covers the whole property including its 4-byte header, because offset advances
            // by it from the header start. Kinds not listed in the switch are stepped over the
            // same way.
            offset += size;
        }

        int stops = positions.Count;
        // ApplyTo runs only when at least one stop was found, so a type-3 property with no stops
        // sets template fields that are never applied.
        if (stops != 0)
        {
            template.Weights = new double[stops];
            template.Colors = new ColorValue2[stops];
            for (int i = 0; i < stops; i++)
            {
                // Weights and Colors keep the order in which the stops appeared.
                template.Weights[i] = (double)positions[i];
                template.Colors[i] = (ColorValue2)colors[i];
            }
            ShapeTemplate.ApplyTo(template, wrapper.Inner);
        }
        this.context.rgy().adrv(wrapper.Inner);
    }

    /// <summary>
    /// Decodes a format payload. Five 16-bit values at offsets 0 to 9 are ColorIndex (parent
    /// style), BorderLeft (name key), BorderTop (font position), BorderRight (fill position) and
    /// BorderBottom (border-set position). Single bytes follow at offsets 10 to 14.
    /// </summary>
    internal void ReadFormatRecords(ArrayList formats, bool isCellFormat)
    {
        CellFormat8 format = new CellFormat8();
        // The format is added before parsing, so its list position matches its record order, which
        // is the number other records use to refer to it.
        formats.Add(format);
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        format.ColorIndex = BitConverter.ToInt16(this.buffer, 0);
        int offset = 2;
        format.BorderLeft = BitConverter.ToInt16(this.buffer, offset);
        offset += 2;
        format.BorderTop = BitConverter.ToInt16(this.buffer, offset);
        offset += 2;
        format.BorderRight = BitConverter.ToInt16(this.buffer, offset);
        offset += 2;
        format.BorderBottom = BitConverter.ToInt16(this.buffer, offset);
        offset += 2;
        format.IndentLevel = this.buffer[offset++];
        // Values above 90 become negative, so 135 gives 90 - 135 = -45; values from 0 to 90 are
        // kept.
        if (format.IndentLevel > 90)
        {
            format.IndentLevel = 90 - format.IndentLevel;
        }
        format.RotationAngle = this.buffer[offset++];
        // Byte 12 packs three bits for Alignment, three bits for VerticalAlignment and WrapText at
        // bit 64; bit 128 is not read.
        format.Alignment = ContentTypeCatalog.PatternTypeFromAlternateCode(this.buffer[offset] & 7);
        format.VerticalAlignment = ContentTypeCatalog.PatternTypeFromCode((this.buffer[offset] & 56) >> 3);
        format.WrapText = (this.buffer[offset] & 64) != 0;
        offset++;
        format.IsShrinkToFit = (this.buffer[offset] & 1) != 0;
        // Byte 13 has shrink-to-fit in bit 1 and a two-bit mode in bits 64 and 128, where 1 and 2
        // map to LockMode 1 and 2 and both 0 and 3 map to 0. Bits 16 to 128 give four more flags.
        switch ((this.buffer[offset] & 192) >> 6)
        {
            case 1:
                format.Font = (LockMode)1;
                break;
            case 2:
                format.Font = (LockMode)2;
                break;
            default:
                format.Font = 0;
                break;
        }
        format.IsLocked = (this.buffer[offset] & 16) != 0;
        format.IsHidden = (this.buffer[offset] & 32) != 0;
        format.IsHiddenFormula = (this.buffer[offset] & 64) != 0;
        format.IsItalic = (this.buffer[offset] & 128) != 0;
        offset++;
        // Byte 14 holds six applied bits. For cell formats a set bit means the group applies, and
        // for style formats the sense is inverted. For example, 0x05 sets IsStyleApplied and
        // IsPatternSet for a cell format but the other four flags for a style format.
        if (isCellFormat)
        {
            format.IsStyleApplied = (this.buffer[offset] & 1) != 0;
            format.IsNumberFormatSet = (this.buffer[offset] & 2) != 0;
            format.IsPatternSet = (this.buffer[offset] & 4) != 0;
            format.IsBorderSet = (this.buffer[offset] & 8) != 0;
            format.IsFontSet = (this.buffer[offset] & 16) != 0;
            format.IsProtectionSet = (this.buffer[offset] & 32) != 0;
        }
        else
        {
            format.IsStyleApplied = (this.buffer[offset] & 1) == 0;
            format.IsNumberFormatSet = (this.buffer[offset] & 2) == 0;
            format.IsPatternSet = (this.buffer[offset] & 4) == 0;
            format.IsBorderSet = (this.buffer[offset] & 8) == 0;
            format.IsFontSet = (this.buffer[offset] & 16) == 0;
            format.IsProtectionSet = (this.buffer[offset] & 32) == 0;
        }
    }

    /// <summary>
    /// Searches in order and returns the first entry whose FirstIndex equals index, or null. When
    /// FirstIndex values repeat, the later entries are never returned.
    /// </summary>
    internal IndexRange FindNameEntry(int index)
    {
        for (int i = 0; i < this.nameEntries.Count; i++)
        {
            IndexRange entry = (IndexRange)this.nameEntries[i];
            if (entry.FirstIndex == index)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// When bit 1 of byte 4 is set, the label is built from bytes 6 and 7 by BuildDisplayString.
    /// When that bit is clear, or the result is null or empty, the sized string at offset 8 is read
    /// instead.
    /// </summary>
    internal void ReadNameEntries()
    {
        IndexRange entry = new IndexRange();
        this.nameEntries.Add(entry);
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        entry.FirstIndex = BitConverter.ToInt32(this.buffer, 0);
        if ((this.buffer[4] & 1) != 0)
        {
            entry.Label = ContentTypeCatalog.BuildDisplayString((int)this.buffer[6], (int)this.buffer[7]);
        }
        if (entry.Label == null || entry.Label == "")
        {
            entry.Label = BinaryCodec.ReadSizedString(this.buffer, 8);
        }
    }

    /// <summary>
    /// Reads a border set. Byte 0 holds visible (bit 1) and enabled (bit 2), followed by four
    /// 10-byte edges at offsets 1, 11, 21 and 31 in left, top, right, bottom order. A fifth edge at
    /// 41 is read only when either flag is set; otherwise center is not assigned.
    /// </summary>
    internal void ReadConditionalFormats()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        StyleBundle bundle = new StyleBundle();
        bundle.visible = (this.buffer[0] & 1) != 0;
        bundle.enabled = (this.buffer[0] & 2) != 0;
        int offset = 1;
        bundle.left = this.ReadShapeAnchor(this.buffer, offset);
        offset += 10;
        bundle.top = this.ReadShapeAnchor(this.buffer, offset);
        offset += 10;
        bundle.right = this.ReadShapeAnchor(this.buffer, offset);
        offset += 10;
        bundle.bottom = this.ReadShapeAnchor(this.buffer, offset);
        offset += 10;
        if (bundle.enabled || bundle.visible)
        {
            bundle.center = this.ReadShapeAnchor(this.buffer, offset);
            offset += 10;
        }
        // Appended in record order, so BorderBottom in a format record is a position in this list.
        this.borders.Add(bundle);
    }

    /// <summary>
    /// An edge is a style byte, one unread byte, then an 8-byte colour value read by
    /// ReadBoxedValue. The caller advances by those 10 bytes.
    /// </summary>
    internal SessionState ReadShapeAnchor(byte[] data, int offset)
    {
        SessionState state = new SessionState();
        state.store = ContentTypeCatalog.HorizontalAlignmentFromCode(this.buffer[offset]);
        offset += 2;
        bool flag = false;
        state.options = ReadBoxedValue(data, offset, out flag);
        return state;
    }

    /// <summary>
    /// Reads a fill: a pattern code in byte 0, then two 8-byte colour values at offsets 4 and 12
    /// stored as Left and Right. It is appended to fills so that BorderRight can refer to it.
    /// </summary>
    internal void ReadChartFormat()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        SessionState2 fill = new SessionState2();
        this.fills.Add(fill);
        fill.Parent = ContentTypeCatalog.NumberFormatIdFromCode(this.buffer[0]);
        bool flag = false;
        fill.Left = ReadBoxedValue(this.buffer, 4, out flag);
        fill.Right = ReadBoxedValue(this.buffer, 12, out flag);
    }

    /// <summary>
    /// Decodes a font. The payload holds height at 0, a flag byte at 2 (italic bit 2, strikeout bit
    /// 8) and weight at 4. A script byte at 6 means superscript when 1 and subscript when 2.
    /// Underline is at 8, family at 9 and charset at 10, followed by one unread byte. The colour
    /// value is at 12, a mode byte at 20, and the name string starts at 21.
    /// </summary>
    internal void ReadObjectRecords()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        FontInfo2 font = new FontInfo2(this.context, null, false);
        this.fonts.Add(font);
        int offset = 0;
        font.HeightTwips = BitConverter.ToInt16(this.buffer, offset);
        offset += 2;
        font.SetIsItalic((this.buffer[offset] & 2) != 0);
        font.SetIsStrikeout((this.buffer[offset] & 8) != 0);
        offset += 2;
        font.Weight = BitConverter.ToInt16(this.buffer, offset);
        offset += 2;
        switch (this.buffer[offset])
        {
            case 1:
                font.IsSuperscript(true);
                break;
            case 2:
                font.IsSubscript(true);
                break;
        }
        offset += 2;
        font.SetUnderlineKind(ContentTypeCatalog.ReferenceTypeFromCode(this.buffer[offset]));
        offset++;
        font.FontFamily = this.buffer[offset++];
        font.CharSet = this.buffer[offset++];
        offset++;
        bool flag = false;
        font.formatData = ReadBoxedValue(this.buffer, offset, out flag);
        offset += 8;
        ConnectorKind2 mode = ContentTypeCatalog.CompressionMethodFromByte(this.buffer[offset]);
        offset++;
        font.SetNameMode(BinaryCodec.ReadString(this.buffer, ref offset), mode);
    }

    /// <summary>
    /// Reads a 16-bit index and a string into a DefinedNameRecord3. When rhm() is below the index,
    /// rfo(index) is called before the record is added to rhu().
    /// </summary>
    internal void ReadDefinedNames()
    {
        this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
        ushort index = BitConverter.ToUInt16(this.buffer, 0);
        int offset = 2;
        string name = BinaryCodec.ReadString(this.buffer, ref offset);
        DefinedNameRecord3 record = new DefinedNameRecord3();
        record.SetName(name, index);
        if (this.context.rhm() < index)
        {
            this.context.rfo(index);
        }
        this.context.rhu().Add(record);
    }

    /// <summary>
    /// Scans until record 279 or 474, and each 475 record counts as one colour. The first eight are
    /// counted but not stored. From the ninth on, bytes 0 to 2 become red, green and blue and byte
    /// 3 becomes alpha, stored at palette entry colorIndex - 8, so the tenth 475 record sets entry
    /// 1.
    /// </summary>
    internal void ReadPaletteColors()
    {
        int colorIndex = 0;
        while (true)
        {
            this.recordType = this.reader.ReadVarInt();
            int type = this.recordType;
            if (type == 279 || type == 474)
            {
                this.reader.Skip(1L);
                return;
            }
            if (type == 475)
            {
                this.buffer = this.packageReader.ReadPrefixedBytes(this.reader);
                BitConverter.ToInt32(this.buffer, 0);
                if (colorIndex >= 8)
                {
                    this.workbook.SetPaletteColor(Color.FromArgb((int)this.buffer[3], (int)this.buffer[0], (int)this.buffer[1], (int)this.buffer[2]), colorIndex - 8);
                }
                colorIndex++;
            }
            else
            {
                this.recordLength = this.reader.ReadVarUInt();
                this.reader.Skip(this.recordLength);
            }
        }
    }

    /// <summary>
    /// Decodes an 8-byte colour value. The tint is the signed 16-bit value at +2 divided by 32767,
    /// so 32767 gives 1.0 and -16384 about -0.5. The kind comes from bits 2 to 128 of byte 0. Kinds
    /// 1 and 3 store byte +1 as an index when it is below 64 and are marked system otherwise. Kind
    /// 2 packs bytes +4 to +6, so 0x12, 0x34, 0x56 give 0x123456. Kind 0 is marked system, and
    /// unknown kinds are marked system and set isUnknown.
    /// </summary>
    internal static ColorValue2 ReadBoxedValue(byte[] data, int offset, out bool isUnknown)
    {
        isUnknown = false;
        ColorValue2 color = new ColorValue2(false);
        color.Tint(BitConverter.ToInt16(data, offset + 2) / 32767.0);
        int kind = (data[offset] & 254) >> 1;
        switch (kind)
        {
            case 0:
                color.IsSystem(true);
                break;
            case 1:
                if (data[offset + 1] < 64)
                {
                    color.SetColor((FormulaErrorKind)3, data[offset + 1]);
                }
                else
                {
                    color.IsSystem(true);
                }
                break;
            case 2:
                offset += 4;
                color.SetColor((FormulaErrorKind)2, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
                break;
            case 3:
                if (data[offset + 1] < 64)
                {
                    color.SetColor((FormulaErrorKind)4, data[offset + 1]);
                }
                else
                {
                    color.IsSystem(true);
                }
                break;
            default:
                color.IsSystem(true);
                isUnknown = true;
                break;
        }
        return color;
    }

    /// <summary>
    /// Reads an 8-byte colour value into border.line, then the style code from the byte that
    /// follows it.
    /// </summary>
    internal void ReadTextStyle(BorderFormat border, byte[] data, int offset)
    {
        bool flag = false;
        border.line = this.ReadOptionalValue(data, offset, out flag);
        offset += 8;
        border.Style(ContentTypeCatalog.HorizontalAlignmentFromCode(this.buffer[offset]));
    }

    /// <summary>
    /// Uses the same layout as ReadBoxedValue, with two differences. Kind 4 sets isAutomatic and
    /// leaves the colour unmarked. Other unknown kinds are marked system and set no out flag.
    /// </summary>
    internal ColorValue2 ReadOptionalValue(byte[] data, int offset, out bool isAutomatic)
    {
        isAutomatic = false;
        ColorValue2 color = new ColorValue2(false);
        color.Tint(BitConverter.ToInt16(data, offset + 2) / 32767.0);
        int kind = (data[offset] & 254) >> 1;
        switch (kind)
        {
            case 0:
                color.IsSystem(true);
                break;
            case 1:
                if (data[offset + 1] < 64)
                {
                    color.SetColor((FormulaErrorKind)3, data[offset + 1]);
                }
                else
                {
                    color.IsSystem(true);
                }
                break;
            case 2:
                offset += 4;
                color.SetColor((FormulaErrorKind)2, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
                break;
            case 3:
                if (data[offset + 1] < 64)
                {
                    color.SetColor((FormulaErrorKind)4, data[offset + 1]);
                }
                else
                {
                    color.IsSystem(true);
                }
                break;
            case 4:
                isAutomatic = true;
                break;
            default:
                color.IsSystem(true);
                break;
        }
        return color;
    }
}
