/*
 * Reads a binary stream of nested records that describes a pivot table on a worksheet and fills
 * one CellRangeScanner with its view options, fields, items, row and column layout, data fields,
 * formats and filters. ReadRecords must run first, because it sets the shared reader, worksheet,
 * context and scanner that every other method uses. Each record starts with a variable-length
 * type; most payloads come through packageReader.ReadPrefixedBytes into the shared data buffer and
 * are decoded by offset with BitConverter. Nested groups are read by loops that run until their
 * own end type, skip one byte and return, and any record a loop does not handle is skipped by its
 * length. Fields must be read before the row, column, page and data field records that look them
 * up by position.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
    #region Declaration
    /// <summary>
    /// Supplies ReadPrefixedBytes, which reads one length-prefixed payload from the reader passed
    /// to it, and the workbook used by ReadAutoFilter.
    /// </summary>
    private WorkbookPackageReader packageReader;
    private Workbook2 workbook;
    private WorkbookContext context;
    /// <summary>
    /// The stream positioned at the next record type. ReadRecords sets it, and every handler
    /// advances it.
    /// </summary>
    private BinaryBufferReader reader;
    /// <summary>
    /// The single target that ReadRecords creates on each call and that every handler fills.
    /// </summary>
    private CellRangeScanner scanner;
    /// <summary>
    /// recordType, data and recordLength are scratch values shared by all handlers. A nested reader
    /// overwrites data, so a caller must finish decoding its own payload before calling one
    /// (ReadField decodes its header before ReadPivotItem replaces data).
    /// </summary>
    private int recordType;
    private byte[] data;
    private int recordLength;
    private Worksheet2 worksheet;
    #endregion

    #region Methods
    /// <summary>
    /// Only caches the package reader and its workbook. reader, scanner and context stay null until
    /// ReadRecords runs.
    /// </summary>
    internal RecordParser2(WorkbookPackageReader packageReader)
    {
        this.packageReader = packageReader;
        workbook = packageReader.Workbook;
    }

    /// <summary>
    /// Top-level loop for one pivot definition. It dispatches each record type to its handler until
    /// type 315 ends the definition. The worksheet and field-name context come from index.Schema,
    /// and a new scanner is built on worksheet.Colors2() and passed to that object's roc before any
    /// record is read.
    /// </summary>
    internal void ReadRecords(ItemIndex index, BinaryBufferReader bufferReader)
    {
        reader = bufferReader;
        worksheet = index.Schema;
        context = index.Schema.Records();
        scanner = new CellRangeScanner(worksheet.Colors2());
        // IsLocked is set to true here and set to true again when the end record arrives.
        scanner.IsLocked = true;
        worksheet.Colors2().roc(scanner);
        while (true)
        {
            // Record types are variable-length integers. Each case below handles one type; when a
            // handler returns, the reader sits at the next type.
            recordType = reader.ReadVarInt();
            switch (recordType)
            {
                case 280:
                    ReadView();
                    break;
                case 285:
                    ReadField();
                    break;
                case 289:
                    ReadPageField();
                    break;
                case 293:
                    ReadDataField();
                    break;
                case 299:
                    ReadLineItems();
                    break;
                case 301:
                    ReadColumnItems();
                    break;
                case 303:
                    ReadFormat();
                    break;
                case 309:
                    ReadColumnFields();
                    break;
                case 311:
                    ReadRowFields();
                    break;
                case 314:
                    ReadLocation();
                    break;
                // End of the definition: one byte after the type is skipped instead of reading a
                // length, and the method returns with the reader just past it.
                case 315:
                    reader.Skip(1L);
                    scanner.IsLocked = true;
                    return;
                case 513:
                    ReadTableStyle();
                    break;
                // Conditional formats go into the collection exposed by scanner.GetReader rather
                // than onto the scanner itself.
                case 558:
                    ReadConditionalFormat(scanner.GetReader);
                    break;
                case 601:
                    ReadFilterDefinition();
                    break;
                case 1062:
                    ReadTableExtension();
                    break;
                // An unrecognised record is a variable-length unsigned size followed by that many
                // bytes. Skipping them keeps the loop aligned on the next type.
                default:
                    recordLength = reader.ReadVarUInt();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Decodes the view header: three 32-bit flag words at offsets 0, 4 and 8, bytes 13 and 14, a
    /// short at 20, an int at 28, and a run of strings from offset 32. Most tests mask one nibble,
    /// shift it down and test one bit. For example, viewFlags 768 (0x300) masked with 3840 and
    /// shifted by 8 gives 3, so the expanded state and AllowPrint become true, and SetBordered gets
    /// false because that test is inverted.
    /// </summary>
    private bool ReadView()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int viewFlags = BitConverter.ToInt32(data, 0);
        int optionFlags = BitConverter.ToInt32(data, 4);
        int extraFlags = BitConverter.ToInt32(data, 8);
        scanner.SetExpandedState(((viewFlags & 3840) >> 8 & 1) != 0);
        scanner.AllowPrint = ((viewFlags & 3840) >> 8 & 2) != 0;
        scanner.SetBordered(((viewFlags & 3840) >> 8 & 4) == 0);
        // Bits 20–23 of viewFlags. Bits 0 and 3 are stored inverted: a clear bit means true.
        scanner.SetGrouped(((viewFlags & 15728640) >> 20 & 1) == 0);
        scanner.SetFlipped(((viewFlags & 15728640) >> 20 & 2) != 0);
        scanner.AllowResize = ((viewFlags & 15728640) >> 20 & 4) != 0;
        scanner.SetEnabled(((viewFlags & 15728640) >> 20 & 8) == 0);
        // Bits 24–30 shifted down, so Level2 ranges from 0 to 127.
        scanner.Level2 = (viewFlags & 2130706432) >> 24;
        // Bit 31 needs a long mask because 2147483648 does not fit in an int. viewFlags is
        // sign-extended, so any negative value sets the bit, and Enabled becomes false.
        scanner.Enabled = ((viewFlags & 2147483648L) >> 31 & 1L) == 0L;
        // optionFlags & 15 & 4 is simply bit 2, and the next line tests bit 3.
        scanner.SetVisible((optionFlags & 15 & 4) != 0);
        scanner.SetDirty((optionFlags & 15 & 8) != 0);
        scanner.SetFlag1(((optionFlags & 240) >> 4 & 1) != 0);
        scanner.SetFlag2(((optionFlags & 240) >> 4 & 2) != 0);
        scanner.SetFlag4(((optionFlags & 240) >> 4 & 4) != 0);
        scanner.SetFlag8(((optionFlags & 240) >> 4 & 8) != 0);
        scanner.SetOption8(((optionFlags & 3840) >> 8 & 1) != 0);
        scanner.SetFlag32(((optionFlags & 3840) >> 8 & 2) != 0);
        scanner.SetFlag64(((optionFlags & 3840) >> 8 & 4) != 0);
        scanner.Flag = (XLSXVisibility)(((optionFlags & 3840) >> 8 & 8) == 0 ? 0 : 1);
        scanner.SetFlag128(((optionFlags & 61440) >> 12 & 1) != 0);
        scanner.SetOptionOne(((optionFlags & 61440) >> 12 & 2) != 0);
        scanner.SetOptionTwo(((optionFlags & 61440) >> 12 & 4) != 0);
        scanner.ApplyFilter(((optionFlags & 61440) >> 12 & 8) != 0);
        scanner.SetCollapsed(((optionFlags & 983040) >> 16 & 2) != 0);
        scanner.SetFlag16(((optionFlags & 983040) >> 16 & 4) != 0);
        // These flags decide which optional strings follow the fixed header. They are tested here
        // in bit order, but the strings below are read in payload order.
        bool hasSecondCacheName = ((optionFlags & 983040) >> 16 & 8) != 0;
        bool hasFirstSkippedName = ((optionFlags & 15728640) >> 20 & 1) != 0;
        bool hasSecondSkippedName = ((optionFlags & 15728640) >> 20 & 2) != 0;
        bool hasExtraName = ((optionFlags & 15728640) >> 20 & 4) != 0;
        bool hasThirdSkippedName = ((optionFlags & 15728640) >> 20 & 8) != 0;
        // Bit 30 of optionFlags, tested through a long mask like bit 31 of viewFlags.
        bool hasStatus = ((optionFlags & 4026531840L) >> 28 & 4L) != 0L;
        // Several extraFlags bits are inverted: IsDirty, IsEnabled, HasErrors, hasLabel,
        // hasDescription and the selected state are true when their bit is clear.
        scanner.IsDirty = (extraFlags & 15 & 1) == 0;
        scanner.IsEnabled = (extraFlags & 15 & 8) == 0;
        scanner.HasErrors = ((extraFlags & 240) >> 4 & 1) == 0;
        bool hasLabel = ((extraFlags & 240) >> 4 & 4) == 0;
        bool hasDescription = ((extraFlags & 240) >> 4 & 8) == 0;
        bool hasPendingName = ((extraFlags & 3840) >> 8 & 4) != 0;
        bool hasHyperlink = ((extraFlags & 3840) >> 8 & 8) != 0;
        scanner.SetSelected(((extraFlags & 3840) >> 8 & 2) == 0);
        scanner.SetRotated(((extraFlags & 4096) >> 12 & 1) != 0);
        // Locked is true exactly when bit 14 (16384) of extraFlags is clear.
        scanner.Locked = (extraFlags & 16384) >> 12 == 0;
        scanner.Level3 = data[13];
        // IsHidden and IsMerged are set to true for every view record, whatever the payload holds.
        scanner.IsHidden = true;
        scanner.IsMerged = true;
        // Byte 14 feeds both MinIndex and Level.
        scanner.MinIndex = data[14];
        scanner.Level = data[14];
        // A 16-bit value at offset 20, converted through EnumTextConverter2 before it is applied.
        int lineStyle = BitConverter.ToInt16(data, 20);
        scanner.ApplyKind(EnumTextConverter2.ToBorderLineStyle(lineStyle));
        scanner.Slot = BitConverter.ToInt32(data, 28);
        // Variable part. Each ReadString moves offset past the string it reads, so the strings
        // must be read in exactly this order. Strings that are not kept are still read so that
        // offset stays correct for the next one.
        int offset = 32;
        scanner.CacheFields.Caption = BinaryCodec.ReadString(data, ref offset);
        if (hasSecondCacheName)
        {
            scanner.CacheFields.Label = BinaryCodec.ReadString(data, ref offset);
        }
        if (hasFirstSkippedName)
        {
            BinaryCodec.ReadString(data, ref offset);
        }
        if (hasLabel)
        {
            scanner.SetLabel(BinaryCodec.ReadString(data, ref offset));
        }
        if (hasDescription)
        {
            scanner.SetDescription(BinaryCodec.ReadString(data, ref offset));
        }
        if (hasSecondSkippedName)
        {
            BinaryCodec.ReadString(data, ref offset);
        }
        if (hasExtraName)
        {
            scanner.Text = BinaryCodec.ReadString(data, ref offset);
        }
        if (hasThirdSkippedName)
        {
            BinaryCodec.ReadString(data, ref offset);
        }
        if (hasStatus)
        {
            scanner.Status = BinaryCodec.ReadString(data, ref offset);
        }
        if (hasHyperlink)
        {
            scanner.SetHyperlink(BinaryCodec.ReadString(data, ref offset));
        }
        if (hasPendingName)
        {
            scanner.PendingName = BinaryCodec.ReadString(data, ref offset);
        }
        // The only return, so the result is always true. ReadRecords ignores it.
        return true;
    }

    /// <summary>
    /// Seven 32-bit values at offsets 0 through 24, so the payload must be at least 28 bytes.
    /// </summary>
    private void ReadLocation()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        scanner.BaseIndex = BitConverter.ToInt32(data, 0);
        scanner.FirstRow = BitConverter.ToInt32(data, 4);
        scanner.BaseColumn = BitConverter.ToInt32(data, 8);
        scanner.ColumnSpan = BitConverter.ToInt32(data, 12);
        scanner.AnchorLeft = BitConverter.ToInt32(data, 16);
        scanner.AnchorRight = BitConverter.ToInt32(data, 20);
        scanner.AnchorBottom = BitConverter.ToInt32(data, 24);
    }

    /// <summary>
    /// Creates the next pivot field and appends it to scanner.Cells() before reading its payload.
    /// Its index is the count before the append, so the third field record gets index 2. When
    /// scanner.Data.ajng has an entry at that position, that entry becomes the field's sxCache. The
    /// header is followed by nested item, rule and extension records up to type 286.
    /// </summary>
    private void ReadField()
    {
        PivotField2 field = new PivotField2(scanner.Cells());
        field.book = scanner;
        field.index = scanner.Cells().Count();
        if (scanner.Data != null && scanner.Data.ajng != null && field.index < scanner.Data.ajng.Count)
        {
            field.sxCache = (SheetRecord)scanner.Data.ajng[scanner.Cells().Count()];
        }
        scanner.Cells().Append(field);
        data = packageReader.ReadPrefixedBytes(reader);
        // The axis is the low nibble, and the first set bit in the order 1, 2, 4, 8 wins. For
        // example, data[0] = 0x0A gives axis 10, which becomes Column. With no bit set, kind keeps
        // its constructor value. Bit 3 also drives SetSelected on the next line.
        int axis = data[0] & 15;
        field.SetSelected((data[0] & 8) != 0);
        if ((axis & 1) != 0)
        {
            field.kind = MellaRio.AxisTypes.Row;
        }
        else if ((axis & 2) != 0)
        {
            field.kind = MellaRio.AxisTypes.Column;
        }
        else if ((axis & 4) != 0)
        {
            field.kind = MellaRio.AxisTypes.Page;
        }
        else if ((axis & 8) != 0)
        {
            field.kind = MellaRio.AxisTypes.Data;
        }
        // The 32-bit value at offset 4 is truncated to a short and then used to fetch the field's
        // name from the context.
        int format = BitConverter.ToInt32(data, 4);
        field.optionSet.Weight = (short)format;
        field.optionSet.Label = context.GetFieldName(field.optionSet.Weight);
        // This 16-bit value covers bytes 1 and 2, so byte 3 is read separately below as the state
        // byte.
        short flags = BitConverter.ToInt16(data, 1);
        // Default is set when bit 0 is clear, except when the field is both selected in its parent
        // and on the Data axis.
        if ((flags & 1) == 0 && (!field.IsSelectedInParent() || field.kind != MellaRio.AxisTypes.Data))
        {
            field.SetFlag(Flag.Default, true);
        }
        byte state = data[3];
        field.SetIsFrozen((state & 16) != 0);
        field.IsTemplate = (state & 128) != 0;
        // One setter per bit of the short at offset 8. Bits 10 and 11 (1024, 2048) are not read.
        short options = BitConverter.ToInt16(data, 8);
        field.SetOption2((options & 1) != 0);
        field.SetOption4((options & 2) != 0);
        field.SetOption8((options & 4) != 0);
        field.SetOption16((options & 8) != 0);
        field.SetOption32((options & 16) != 0);
        field.SetOption1((options & 32) != 0);
        field.SetOption32Flag((options & 64) != 0);
        field.SetOption64((options & 128) != 0);
        field.SetOption128((options & 256) != 0);
        field.SetOption16384((options & 512) != 0);
        field.SetKindPending((options & 4096) != 0);
        field.SetOption1024((options & 8192) != 0);
        field.SetOption2048((options & 16384) != 0);
        field.SetOption4096((options & 32768) != 0);
        short extra = BitConverter.ToInt16(data, 10);
        // Bit 2 of the short at offset 10 is inverted into IsCustom, and bit 3 goes to IsModified
        // directly.
        field.SetIsCustom((extra & 4) == 0);
        field.SetIsModified((extra & 8) != 0);
        // The field's text string starts right after the fixed 20-byte header.
        int offset = 20;
        field.SetText(BinaryCodec.ReadString(data, ref offset));
        // Child records of this field, up to its end type 286. Items (282) are appended in the
        // order they arrive.
        while (true)
        {
            recordType = reader.ReadVarInt();
            switch (recordType)
            {
                case 282:
                    ReadPivotItem(field);
                    break;
                case 286:
                    reader.Skip(1L);
                    return;
                case 459:
                    // The 459 payload is consumed here but not decoded. ReadRule then reads the
                    // nested records that fill the new holder.
                    data = packageReader.ReadPrefixedBytes(reader);
                    field.holder = new RecordFlags2();
                    ReadRule(field.holder);
                    break;
                case 1061:
                    ReadFieldExtension(field);
                    break;
                default:
                    recordLength = reader.ReadVarUInt();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Type byte 1 makes the method return with no item created and no flag set. Any other nonzero
    /// type sets a flag derived from that byte and still creates an item, while type 0 creates a
    /// plain item. The item is added to the field's item list before its flags, 32-bit index at
    /// offset 3 and text at offset 7 are read.
    /// </summary>
    private void ReadPivotItem(PivotField2 field)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        byte itemType = data[0];
        if (itemType == 1)
        {
            return;
        }
        if (itemType != 0)
        {
            field.SetFlag(ContentTypeCatalog.CellStyleFlagsFromByte(itemType), true);
        }
        CellRecord4 item = new CellRecord4(field.GetItems());
        field.GetItems().oqu(item);
        // Bits 0–3, 5 and 6 map to item properties. Bit 4 (16) is not read.
        short flags = BitConverter.ToInt16(data, 1);
        item.SetPrimary((flags & 1) != 0);
        item.SetVisible((flags & 2) != 0);
        item.SetCalculated((flags & 4) != 0);
        item.SetShared((flags & 8) != 0);
        item.Dirty = (flags & 32) != 0;
        item.PendingUpdate = (flags & 64) != 0;
        item.SetItemIndex(BitConverter.ToInt32(data, 3));
        int offset = 7;
        item.SharedText = BinaryCodec.ReadString(data, ref offset);
    }

    /// <summary>
    /// Payload is a count followed by that many 32-bit field positions. An ordinary position
    /// appends the existing field from scanner.Cells(), fetched through anyq. The value -2 instead
    /// creates a new anchor field on scanner.Values(), stores it as scanner.Anchor, gives it kind
    /// Row and appends it. ReadDataField, ReadLineItems and ReadColumnItems later consult that
    /// anchor.
    /// </summary>
    private void ReadColumnFields()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int count = BitConverter.ToInt32(data, 0);
        RecordList2 columns = scanner.Columns();
        int offset = 4;
        for (int i = 0; i < count; i++)
        {
            int fieldIndex = BitConverter.ToInt32(data, offset);
            if (fieldIndex != -2)
            {
                PivotField2 field = scanner.Cells().anyq(fieldIndex);
                field.index = fieldIndex;
                columns.Append(field);
            }
            else
            {
                scanner.Anchor = new PivotField2(scanner, scanner.Values());
                scanner.Anchor.index = -2;
                scanner.Anchor.kind = MellaRio.AxisTypes.Row;
                columns.Append(scanner.CurrentAnchor());
            }
            // Offset moves 4 bytes per entry in both branches. A count of 3 reads offsets 4, 8 and
            // 12, which needs a 16-byte payload.
            offset += 4;
        }
    }

    /// <summary>
    /// Same layout as ReadColumnFields but fills scanner.Rows(), and a -2 entry creates an anchor
    /// of kind Column. The number of row fields set here fixes the width of each line in
    /// ReadColumnItems.
    /// </summary>
    private void ReadRowFields()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int count = BitConverter.ToInt32(data, 0);
        RecordList2 rows = scanner.Rows();
        int offset = 4;
        for (int i = 0; i < count; i++)
        {
            int fieldIndex = BitConverter.ToInt32(data, offset);
            if (fieldIndex != -2)
            {
                PivotField2 field = scanner.Cells().anyq(fieldIndex);
                field.index = fieldIndex;
                rows.Append(field);
            }
            else
            {
                scanner.Anchor = new PivotField2(scanner, scanner.Values());
                scanner.Anchor.index = -2;
                scanner.Anchor.kind = MellaRio.AxisTypes.Column;
                rows.Append(scanner.CurrentAnchor());
            }
            offset += 4;
        }
    }

    /// <summary>
    /// Marks an existing field as a page field: it is added to scanner.Names() and given fresh
    /// attributes and a SheetSpan extension. The payload holds the field position at 0, an item
    /// value at 4, an int at 8, a flag byte at 12 and optional strings from 13.
    /// </summary>
    private void ReadPageField()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int fieldIndex = BitConverter.ToInt32(data, 0);
        PivotField2 field = scanner.Cells().anyq(fieldIndex);
        scanner.Names().Append(field);
        field.attributes = new NameIdentity();
        field.extension = new SheetSpan(field);
        field.index = fieldIndex;
        int itemIndex = BitConverter.ToInt32(data, 4);
        // Any item value other than 1048830 is stored in Flags and also used to pick an item;
        // StartIndex comes from ItemIndex() of the object field.items.oqu returns for it.
        if (itemIndex != 1048830)
        {
            field.extension.Flags = (short)itemIndex;
            field.extension.StartIndex = field.items.oqu(itemIndex).ItemIndex();
        }
        field.extension.EndIndex = BitConverter.ToInt32(data, 8);
        // Bit 0 of the flag byte adds a Note and bit 1 a Caption, read in that order from offset
        // 13.
        byte flags = data[12];
        int offset = 13;
        if ((flags & 1) == 1)
        {
            field.extension.Note = BinaryCodec.ReadString(data, ref offset);
        }
        if ((flags & 2) != 0)
        {
            field.extension.Caption = BinaryCodec.ReadString(data, ref offset);
        }
    }

    /// <summary>
    /// Adds a data field to scanner.Values(), with its index set to the count before the append,
    /// and points it at its source field by position. Byte 4 selects the aggregation: values 0 to
    /// 10 map in order from Sum to VarP, so 2 gives Average, and any other value leaves Scope
    /// unchanged.
    /// </summary>
    private void ReadDataField()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        RecordList2 values = scanner.Values();
        PivotField2 field = new PivotField2();
        field.sheet = values;
        field.SetIndex(values.Count());
        values.Append(field);
        int fieldIndex = BitConverter.ToInt32(data, 0);
        field.parent = scanner.Cells().anyq(fieldIndex);
        field.SetSelected(true);
        NameIdentity identity = new NameIdentity();
        field.attributes = identity;
        identity.Source = field;
        switch (data[4])
        {
            case 0:
                identity.Scope = CellKind2.Sum;
                break;
            case 1:
                identity.Scope = CellKind2.Count;
                break;
            case 2:
                identity.Scope = CellKind2.Average;
                break;
            case 3:
                identity.Scope = CellKind2.Max;
                break;
            case 4:
                identity.Scope = CellKind2.Min;
                break;
            case 5:
                identity.Scope = CellKind2.Product;
                break;
            case 6:
                identity.Scope = CellKind2.CountNumbers;
                break;
            case 7:
                identity.Scope = CellKind2.StdDev;
                break;
            case 8:
                identity.Scope = CellKind2.StdDevP;
                break;
            case 9:
                identity.Scope = CellKind2.Var;
                break;
            case 10:
                identity.Scope = CellKind2.VarP;
                break;
        }
        // Byte 8 is cast straight to Alignment8.
        identity.Reference = (Alignment8)data[8];
        identity.Ordinal = BitConverter.ToInt32(data, 12);
        identity.Rank = BitConverter.ToInt32(data, 16);
        // The 32-bit value at offset 20 is truncated to a short and then used for the field-name
        // lookup on the next line.
        identity.Kind = (short)BitConverter.ToInt32(data, 20);
        identity.alias = context.GetFieldName(identity.Kind);
        // A 1 in byte 24 means a base name string follows at offset 25.
        int offset = 25;
        if (data[24] == 1)
        {
            identity.BaseName = BinaryCodec.ReadString(data, ref offset);
        }
        // When an anchor field exists, an item is added to it that refers back to this data field.
        // Its index is Values().Count() - 1, which is this field's own position, for example 2 for
        // the third data field.
        if (scanner.CurrentAnchor() != null)
        {
            CellRecord4 item = new CellRecord4(scanner.Anchor.items);
            scanner.Anchor.items.oqu(item);
            item.SetItemIndex(scanner.Values().Count() - 1);
            item.Record = field;
        }
    }

    /// <summary>
    /// Builds one int[] per row line. Slot 0 holds the repeat count, 1 the item type, 2 the number
    /// of indexes filled, 3 flag bits, and 4 onward one index per column field. With two column
    /// fields, each line has length 6. Lines are added to scanner.Lines as they are read, until end
    /// type 300.
    /// </summary>
    private void ReadLineItems()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int count = BitConverter.ToInt32(data, 0);
        ArrayList lines = new ArrayList(count);
        scanner.Lines = lines;
        int length = 4 + scanner.Columns().Count();
        while (true)
        {
            recordType = reader.ReadVarInt();
            if (recordType == 297)
            {
                // Index slots start at 32767, but any item type other than 1 resets them to 0
                // below, so only type-1 lines keep 32767 in unfilled slots.
                int[] line = new int[length];
                for (int i = 4; i < length; i++)
                {
                    line[i] = 32767;
                }
                lines.Add(line);
                // Adds 4096 when the anchor field exists and lies on the Row axis.
                if (scanner.CurrentAnchor() != null && scanner.CurrentAnchor().kind == MellaRio.AxisTypes.Row)
                {
                    line[3] |= 4096;
                }
                data = packageReader.ReadPrefixedBytes(reader);
                short repeated = BitConverter.ToInt16(data, 0);
                short itemType = BitConverter.ToInt16(data, 2);
                line[1] = itemType;
                // Type 13 adds 2560 (2048 + 512), plus 1 when more than one field is visible. Type
                // 14 replaces slot 3 entirely with 8192, dropping any 4096 already set. Type 1
                // adds 512.
                if (itemType == 13)
                {
                    line[3] |= 2560;
                    if (scanner.Cells().CountVisible() > 1)
                    {
                        line[3] |= 1;
                    }
                }
                else if (itemType == 14)
                {
                    line[3] = 8192;
                }
                else if (itemType == 1)
                {
                    line[3] |= 512;
                }
                if (itemType != 1)
                {
                    for (int i = 4; i < length; i++)
                    {
                        line[i] = 0;
                    }
                }
                // repeated is the number of leading index slots copied from the line before this
                // one. The current line is already in the list, so previous[total - 2] is its
                // predecessor; with 3 lines, that is index 1. With only one line, the source is
                // the current line itself, so the copy changes nothing. The copy stops at the
                // shorter of the two arrays.
                line[0] = repeated;
                if (repeated > 0)
                {
                    ArrayList previous = scanner.Lines;
                    int total = previous.Count;
                    int[] source;
                    if (total <= 1)
                    {
                        source = (int[])previous[total - 1];
                    }
                    else
                    {
                        source = (int[])previous[total - 2];
                    }
                    for (int i = 0; i < repeated && 4 + i < line.Length && 4 + i < source.Length; i++)
                    {
                        line[4 + i] = source[4 + i];
                    }
                }
                // Fills the remaining slots, starting after the repeated ones, from the line's
                // nested index records.
                ReadItemIndexes(line, repeated);
            }
            else if (recordType == 300)
            {
                reader.Skip(1L);
                return;
            }
            else
            {
                recordLength = reader.ReadVarUInt();
                reader.Skip(recordLength);
            }
        }
    }

    /// <summary>
    /// Writes indexes into line starting at slot 4 + line[0], the repeat count stored by the
    /// caller. Each 388 payload contributes length / 4 values, and values that fall past the array
    /// end are dropped but still counted. For example, with line length 6, repeat 1 and one 8-byte
    /// payload, slots 5 and 6 are targeted, only slot 5 is written, and 389 sets line[2] to 2 + 1 =
    /// 3.
    /// </summary>
    private void ReadItemIndexes(int[] line, int count)
    {
        int position = 4;
        int added = 0;
        int repeated = line[0];
        while (true)
        {
            recordType = reader.ReadVarInt();
            switch (recordType)
            {
                // End type 298 returns without setting line[2]. Only 389 records the count.
                case 298:
                    reader.Skip(1L);
                    return;
                case 388:
                    data = packageReader.ReadPrefixedBytes(reader);
                    int valueCount = data.Length / 4;
                    int offset = 0;
                    for (int i = 0; i < valueCount; i++)
                    {
                        int target = position + repeated;
                        if (target >= 0 && target < line.Length)
                        {
                            line[target] = BitConverter.ToInt32(data, offset);
                        }
                        offset += 4;
                        position++;
                        added++;
                    }
                    break;
                case 389:
                    line[2] = added + repeated;
                    reader.Skip(1L);
                    return;
                default:
                    recordLength = reader.ReadVarUInt();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Column-axis twin of ReadLineItems. Line width is 4 plus the number of row fields, lines go
    /// to scanner.ColumnFields, the anchor check uses the Column kind, and end type 302 closes the
    /// list.
    /// </summary>
    private void ReadColumnItems()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int count = BitConverter.ToInt32(data, 0);
        ArrayList items = new ArrayList(count);
        scanner.ColumnFields = items;
        int length = 4 + scanner.Rows().Count();
        while (true)
        {
            recordType = reader.ReadVarInt();
            if (recordType == 297)
            {
                int[] line = new int[length];
                for (int i = 4; i < length; i++)
                {
                    line[i] = 32767;
                }
                items.Add(line);
                if (scanner.CurrentAnchor() != null && scanner.CurrentAnchor().kind == MellaRio.AxisTypes.Column)
                {
                    line[3] |= 4096;
                }
                data = packageReader.ReadPrefixedBytes(reader);
                short repeated = BitConverter.ToInt16(data, 0);
                short itemType = BitConverter.ToInt16(data, 2);
                int flags = BitConverter.ToInt32(data, 8);
                // Unlike ReadLineItems, the 32-bit value at offset 8 is shifted left one bit and
                // merged into slot 3, so 3 adds 6. It happens before the type rules, so type 14
                // still overwrites it.
                line[3] = flags << 1 | line[3];
                line[1] = itemType;
                if (itemType == 13)
                {
                    line[3] |= 2560;
                    if (scanner.Cells().CountVisible() > 1)
                    {
                        line[3] |= 1;
                    }
                }
                else if (itemType == 14)
                {
                    line[3] = 8192;
                }
                else if (itemType == 1)
                {
                    line[3] |= 512;
                }
                if (itemType != 1)
                {
                    for (int i = 4; i < length; i++)
                    {
                        line[i] = 0;
                    }
                }
                line[0] = repeated;
                if (repeated > 0)
                {
                    ArrayList previous = scanner.ColumnFields;
                    int total = previous.Count;
                    int[] source;
                    if (total <= 1)
                    {
                        source = (int[])previous[total - 1];
                    }
                    else
                    {
                        source = (int[])previous[total - 2];
                    }
                    for (int i = 0; i < repeated && 4 + i < line.Length && 4 + i < source.Length; i++)
                    {
                        line[4 + i] = source[4 + i];
                    }
                }
                ReadItemIndexes(line, repeated);
            }
            else if (recordType == 302)
            {
                reader.Skip(1L);
                return;
            }
            else
            {
                recordLength = reader.ReadVarUInt();
                reader.Skip(recordLength);
            }
        }
    }

    /// <summary>
    /// Bits 1–5 of byte 0 map to scanner settings, and bit 0 is not read. The string at offset 2
    /// goes to scanner.Text, the same property ReadView sets from its optional string, so whichever
    /// record comes later wins.
    /// </summary>
    private void ReadTableStyle()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        byte flags = data[0];
        scanner.SetPinned((flags & 2) != 0);
        scanner.SetPrintable2((flags & 4) != 0);
        scanner.SetHidden((flags & 8) != 0);
        scanner.SetVisible2((flags & 16) != 0);
        scanner.SetLocked2((flags & 32) != 0);
        int offset = 2;
        scanner.Text = BinaryCodec.ReadString(data, ref offset);
    }

    /// <summary>
    /// Creates a filter object for the worksheet and registers it with scanner.Document before
    /// filling it. Bits 0, 2 and 3 of byte 28 decide which of three strings follow from offset 30.
    /// Auto-filter records (161) then fill filter.SheetRange until end type 602.
    /// </summary>
    private void ReadFilterDefinition()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        CellValueReader filter = new CellValueReader(worksheet);
        scanner.Document.AddEntry(filter);
        filter.RankIndex = BitConverter.ToInt32(data, 0);
        filter.OffsetValue = BitConverter.ToInt32(data, 4);
        int style = BitConverter.ToInt32(data, 8);
        filter.FormatStyle = ContentTypeCatalog.FormulaTokenKindFromCode(style);
        filter.ModeFlag = BitConverter.ToInt32(data, 12);
        filter.ExtraIndex = BitConverter.ToInt32(data, 16);
        filter.DepthValue = BitConverter.ToInt32(data, 20);
        byte flags = data[28];
        bool hasTag = (flags & 1) != 0;
        bool hasValue = (flags & 4) != 0;
        bool hasExtra = (flags & 8) != 0;
        int offset = 30;
        if (hasTag)
        {
            filter.TagText = BinaryCodec.ReadString(data, ref offset);
        }
        if (hasValue)
        {
            filter.ValueText = BinaryCodec.ReadString(data, ref offset);
        }
        if (hasExtra)
        {
            filter.LabelText = BinaryCodec.ReadString(data, ref offset);
        }
        while (true)
        {
            recordType = reader.ReadVarInt();
            if (recordType == 161)
            {
                ReadAutoFilter(filter.SheetRange);
            }
            else if (recordType == 602)
            {
                // Runs only at the end record, once every entry of the filter exists. Each Top10
                // entry sets the limit of the field at RankIndex to that entry's priority.
                for (int i = 0; i < filter.SheetRange.CellStore().Count; i++)
                {
                    StyleEntry2 entry = filter.SheetRange.CellStore().GetEntry(i);
                    if (entry.Kind() == ChartType2.Top10)
                    {
                        PivotField2 field = scanner.Cells().anyq(filter.RankIndex);
                        // A Top10 entry's value is the ItemState built by ReadFilterColumn for
                        // record 170.
                        field.limit = ((ItemState)entry.Value()).Priority;
                    }
                }
                reader.Skip(1L);
                return;
            }
            else
            {
                recordLength = reader.ReadVarUInt();
                reader.Skip(recordLength);
            }
        }
    }

    /// <summary>
    /// Only bit 0 of byte 4 is used, to set the field's locked state.
    /// </summary>
    private void ReadFieldExtension(PivotField2 field)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        field.SetIsLocked((data[4] & 1) != 0);
    }

    /// <summary>
    /// Bit 4 of byte 4 is inverted into AllowCopy, and bit 2 goes to SetResized. Name and
    /// alternative text are two strings read back to back from offset 9.
    /// </summary>
    private void ReadTableExtension()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        scanner.AllowCopy = (data[4] & 16) == 0;
        scanner.SetResized((data[4] & 4) != 0);
        int offset = 9;
        scanner.SetName(BinaryCodec.ReadString(data, ref offset));
        scanner.SetAlternativeText(BinaryCodec.ReadString(data, ref offset));
    }

    /// <summary>
    /// A workbook-level record is fetched through the sheets collection, passing
    /// worksheet.RowCount(). When one is found, its state is loaded into filter before the range
    /// from this payload is applied. The range comes from 32-bit values at offsets 0, 8 and 12, and
    /// offset 4 is not read. Column records (163) follow until end type 162.
    /// </summary>
    private void ReadAutoFilter(CellRangeState filter)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        CellRecord record = workbook.Sheets().rft().ouo(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), worksheet.RowCount());
        if (record != null)
        {
            filter.LoadFrom(record);
        }
        int first = BitConverter.ToInt32(data, 0);
        int second = BitConverter.ToInt32(data, 8);
        int third = BitConverter.ToInt32(data, 12);
        filter.SetRangeAt(first, second, third);
        while (true)
        {
            recordType = reader.ReadVarInt();
            switch (recordType)
            {
                case 162:
                    reader.Skip(1L);
                    return;
                case 163:
                    ReadFilterColumn(filter);
                    break;
                default:
                    recordLength = reader.ReadVarUInt();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the filter for one column. The column is the int at 0, bit 0 of byte 4 sets
    /// hideArrow, and bit 1, inverted, sets showButton. Each sub-record replaces entry with a new
    /// one of its own kind, and only the last entry built is added when end type 164 arrives. For
    /// example, 165 followed by 168 stores only the color entry, and with no sub-record nothing is
    /// added.
    /// </summary>
    private void ReadFilterColumn(CellRangeState filter)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int column = BitConverter.ToInt32(data, 0);
        bool hideArrow = (data[4] & 1) == 1;
        bool showButton = (data[4] & 2) == 0;
        StyleEntry2 entry = null;
        while (true)
        {
            recordType = reader.ReadVarInt();
            switch (recordType)
            {
                case 164:
                    reader.Skip(1L);
                    if (entry != null)
                    {
                        filter.CellStore().AddRecord(entry);
                    }
                    return;
                case 165:
                    {
                        // A value-list filter. ReadFilters reads its own payload and nested
                        // records into the new collection.
                        entry = new StyleEntry2(filter.CellStore(), column, hideArrow, showButton);
                        entry.SetKind(ChartType2.Values);
                        ConditionCollection conditions = new ConditionCollection();
                        entry.SetValue(conditions);
                        ReadFilters(conditions);
                        break;
                    }
                case 168:
                    {
                        data = packageReader.ReadPrefixedBytes(reader);
                        entry = new StyleEntry2(filter.CellStore(), column, hideArrow, showButton);
                        entry.SetKind(ChartType2.Color);
                        CellStyle10 style = new CellStyle10(entry);
                        entry.SetValue(style);
                        // Byte 4 equal to 1 makes the color visible, and the int at 0 is passed to
                        // ColumnIndex.
                        style.Visible(data[4] == 1);
                        style.ColumnIndex(BitConverter.ToInt32(data, 0));
                        break;
                    }
                case 169:
                    {
                        data = packageReader.ReadPrefixedBytes(reader);
                        // Icon set code at 0 is converted through ContentTypeCatalog; the icon
                        // index at 4 is stored as is.
                        int iconSet = BitConverter.ToInt32(data, 0);
                        int iconIndex = BitConverter.ToInt32(data, 4);
                        entry = new StyleEntry2(filter.CellStore(), column, hideArrow, showButton);
                        entry.SetKind(ChartType2.Icon);
                        ViewSlot slot = new ViewSlot(entry);
                        entry.SetValue(slot);
                        slot.Target(ContentTypeCatalog.FontFamilyFromCode(iconSet));
                        slot.Index(iconIndex);
                        break;
                    }
                case 170:
                    {
                        data = packageReader.ReadPrefixedBytes(reader);
                        entry = new StyleEntry2(filter.CellStore(), column, hideArrow, showButton);
                        entry.SetKind(ChartType2.Top10);
                        // Byte 0 holds the top, percent and use-value bits, followed by doubles at
                        // offsets 1 and 9. Priority stays 10 unless the use-value bit is set; then
                        // the first double is truncated toward zero, so 5.9 gives 5.
                        bool top = (data[0] & 1) != 0;
                        bool percent = (data[0] & 2) != 0;
                        bool useValue = (data[0] & 4) != 0;
                        double value = BitConverter.ToDouble(data, 1);
                        double filterValue = BitConverter.ToDouble(data, 9);
                        int priority = 10;
                        if (useValue)
                        {
                            priority = (int)value;
                        }
                        ItemState state = new ItemState(top, percent, priority);
                        entry.SetValue(state);
                        // Any exception from the Tag setter is discarded, and the entry is kept
                        // without it.
                        try
                        {
                            state.Tag = filterValue;
                        }
                        catch
                        {
                        }
                        break;
                    }
                case 171:
                    {
                        data = packageReader.ReadPrefixedBytes(reader);
                        entry = new StyleEntry2(filter.CellStore(), column, hideArrow, showButton);
                        entry.SetKind(ChartType2.Dynamic);
                        PeriodWindow period = new PeriodWindow();
                        entry.SetValue(period);
                        int dynamicType = BitConverter.ToInt32(data, 0);
                        period.FilterType = ContentTypeCatalog.FunctionIdFromCode(dynamicType);
                        // Start always comes from the double at 5. End is set from the double at
                        // 13 only when byte 4 is 1.
                        bool hasMaximum = data[4] == 1;
                        double minimum = BitConverter.ToDouble(data, 5);
                        double maximum = BitConverter.ToDouble(data, 13);
                        if (hasMaximum)
                        {
                            period.End = maximum;
                        }
                        period.Start = minimum;
                        break;
                    }
                case 172:
                    {
                        // Custom criteria come from the nested records read by ReadCustomFilters.
                        entry = new StyleEntry2(filter.CellStore(), column, hideArrow, showButton);
                        entry.SetKind(ChartType2.Custom);
                        CriteriaCollection criteria = new CriteriaCollection();
                        entry.SetValue(criteria);
                        ReadCustomFilters(criteria);
                        break;
                    }
                default:
                    recordLength = reader.ReadVarUInt();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Byte 0 equal to 1 means any criterion may match. Each 174 record adds one comparison, until
    /// end type 173.
    /// </summary>
    private void ReadCustomFilters(CriteriaCollection criteria)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        criteria.MatchAny(data[0] == 1);
        while (true)
        {
            recordType = reader.ReadVarInt();
            switch (recordType)
            {
                case 173:
                    reader.Skip(1L);
                    return;
                case 174:
                    data = packageReader.ReadPrefixedBytes(reader);
                    byte valueType = data[0];
                    byte comparison = data[1];
                    Binding binding = new Binding();
                    criteria.AddCriteria(binding);
                    binding.Mode = ContentTypeCatalog.BorderEdgeFromCode(comparison);
                    // Value type 6 is text, read as a sized string at offset 10. Every other type
                    // is a double at offset 2.
                    if (valueType != 6)
                    {
                        binding.Value = BitConverter.ToDouble(data, 2);
                    }
                    else
                    {
                        string text = BinaryCodec.ReadSizedString(data, 10);
                        binding.Value = text;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Byte 0 equal to 1 marks the list dirty, and the int at 4 is converted to the list's name.
    /// Nested records until end type 166 add names (167) and date items (175).
    /// </summary>
    private void ReadFilters(ConditionCollection conditions)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        if (data[0] == 1)
        {
            conditions.IsDirty = true;
        }
        int calendar = BitConverter.ToInt32(data, 4);
        conditions.name = ContentTypeCatalog.GetLookupName(calendar);
        while (true)
        {
            recordType = reader.ReadVarInt();
            switch (recordType)
            {
                case 166:
                    reader.Skip(1L);
                    return;
                case 167:
                    data = packageReader.ReadPrefixedBytes(reader);
                    string name = BinaryCodec.ReadSizedString(data, 0);
                    conditions.AddName(name);
                    break;
                case 175:
                    data = packageReader.ReadPrefixedBytes(reader);
                    DateSpec date = new DateSpec();
                    conditions.AddItem(date);
                    // Six 16-bit parts at offsets 0 through 10. The int at 20 is converted for the
                    // date kind, and bytes 12 to 19 are not read.
                    date.Year(BitConverter.ToInt16(data, 0));
                    date.Month(BitConverter.ToInt16(data, 2));
                    date.Day(BitConverter.ToInt16(data, 4));
                    date.Hour(BitConverter.ToInt16(data, 6));
                    date.Minute(BitConverter.ToInt16(data, 8));
                    date.Second(BitConverter.ToInt16(data, 10));
                    date.Kind(ContentTypeCatalog.ErrorCodeFromCode(BitConverter.ToInt32(data, 20)));
                    break;
                default:
                    recordLength = reader.ReadVarUInt();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a format entry to scanner.Items before filling it: the state byte at 0 and the index at
    /// offset 2, with byte 1 unread. ReadRule then consumes the nested rule records into the
    /// entry's flags.
    /// </summary>
    private void ReadFormat()
    {
        data = packageReader.ReadPrefixedBytes(reader);
        SheetCursor cursor = new SheetCursor(scanner.Items);
        scanner.Items.AddItem(cursor);
        cursor.State = data[0];
        cursor.index = BitConverter.ToInt32(data, 2);
        ReadRule(cursor.flags);
    }

    /// <summary>
    /// Adds an entry with AddWithFlag and fetches it at the returned position. Mode comes from the
    /// int at 0 and sequence from the int at 8. A new rule is attached to the entry before ReadRule
    /// fills it from the nested records.
    /// </summary>
    private void ReadConditionalFormat(EntryCollection8 formats)
    {
        data = packageReader.ReadPrefixedBytes(reader);
        int position = formats.AddWithFlag();
        SheetBuilder format = formats[position];
        format.ModeCode = ContentTypeCatalog.ProtectionModeFromCode(BitConverter.ToInt32(data, 0));
        format.Sequence = BitConverter.ToInt32(data, 8);
        RecordFlags2 rule = new RecordFlags2();
        format.Entries.Add(rule);
        ReadRule(rule);
    }

    /// <summary>
    /// Reads rule records until end type 248. 247 sets the rule header, and each 251 starts a new
    /// format that becomes the current one. A 382 appends an int to the current format's Items,
    /// creating the list on first use, so it expects an earlier 251 in the same rule.
    /// </summary>
    private void ReadRule(RecordFlags2 rule)
    {
        CellFormat6 format = null;
        while (true)
        {
            recordType = reader.ReadVarInt();
            switch (recordType)
            {
                case 247:
                    {
                        data = packageReader.ReadPrefixedBytes(reader);
                        rule.index = data[0];
                        // Byte 0 is the index. The 32-bit flags start at offset 4, so byte 4 is
                        // both the group and the low byte of flags, and bits 8–14 are the flags of
                        // byte 5.
                        int flags = BitConverter.ToInt32(data, 4);
                        rule.SetGroup(data[4]);
                        rule.SetSealed((flags & 256) != 0);
                        rule.SetHidden((flags & 512) != 0);
                        rule.SetReadOnly((flags & 1024) != 0);
                        rule.SetLocked((flags & 2048) != 0);
                        rule.SetDeleted((flags & 4096) != 0);
                        rule.SetActive((flags & 8192) != 0);
                        rule.SetExpanded((flags & 16384) != 0);
                        // The low nibble of byte 6 is ORed into the rule's existing flags.
                        rule.OrFlags((byte)(data[6] & 15));
                        rule.aluv = (byte)((data[6] & 240) >> 4 + data[7] & 15);
                        break;
                    }
                case 248:
                    reader.Skip(1L);
                    return;
                case 251:
                    {
                        data = packageReader.ReadPrefixedBytes(reader);
                        format = new CellFormat6();
                        rule.aluz.Add(format);
                        // The 32-bit value at 0 is truncated to 16 bits for Span. Bits 0–12 of the
                        // short at 8 map to one property each, and bit 0 of byte 10 sets IsCustom.
                        format.Span((ushort)BitConverter.ToInt32(data, 0));
                        int flags = BitConverter.ToInt16(data, 8);
                        format.Vertical = (flags & 1) != 0;
                        format.Italic = (flags & 2) != 0;
                        format.Strikeout = (flags & 4) != 0;
                        format.Shadow = (flags & 8) != 0;
                        format.WrapText = (flags & 16) != 0;
                        format.Underlined = (flags & 32) != 0;
                        format.Indented = (flags & 64) != 0;
                        format.Rotated = (flags & 128) != 0;
                        format.Shrink = (flags & 256) != 0;
                        format.Hidden = (flags & 512) != 0;
                        format.Outlined = (flags & 1024) != 0;
                        format.Merged = (flags & 2048) != 0;
                        format.Protected = (flags & 4096) != 0;
                        format.IsCustom((data[10] & 1) != 0);
                        break;
                    }
                case 382:
                    data = packageReader.ReadPrefixedBytes(reader);
                    if (format.Items == null)
                    {
                        format.Items = new ArrayList();
                    }
                    format.Items.Add(BitConverter.ToInt32(data, 0));
                    break;
                default:
                    recordLength = reader.ReadVarUInt();
                    reader.Skip(recordLength);
                    break;
            }
        }
    }
    #endregion
}
