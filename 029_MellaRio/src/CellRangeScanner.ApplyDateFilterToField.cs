/*
 * Groups a row or column pivot field by date levels, ungroups it again, and serializes the
 * scanner's pivot data to a binary writer. ApplyDateFilterToField gives the field's cache a fixed
 * date range and one list of group items for the lowest sorted level, and then appends one derived
 * field and cache for each further level. WriteTo writes the records in a fixed order: raw blobs
 * when BlobList is set; otherwise the profile, field and cache lists, continuation chunks,
 * per-cursor records, and then either the cell headers or a replay of the stored binary blocks.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRangeScanner
{
    #region Methods

    public void ApplyDateFilterToField(PivotField2 field, DateTime startDate, DateTime endDate, ArrayList groupBy, int interval)
    {
        // Only Column or Row fields can be grouped; a null field or any other axis throws before
        // anything changes.
        if (field == null ||
            (field.kind != MellaRio.AxisTypes.Column &&
            field.kind != MellaRio.AxisTypes.Row))
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("", 9));
        }
        // A null level list returns before the cache is touched, so the field keeps its current
        // grouping.
        if (groupBy == null)
        {
            return;
        }
        SheetRecord cacheField = field.sxCache;
        cacheField.SetCollapsed(true);
        // A new PivotRange replaces any earlier one, and turning off both auto flags keeps the
        // dates given here.
        cacheField.Range = new PivotRange(cacheField);
        PivotRange range = cacheField.Range;
        range.autoEnd = false;
        range.autoStart = false;
        range.parentIndex = field.index;
        // Both dates go through the same decoded format with the invariant culture, and the parsed
        // values and BuildTable all work from this text.
        string startText = startDate.ToString(RecordTableEnumerator.Decode("", 9), CultureInfo.InvariantCulture);
        string endText = endDate.ToString(RecordTableEnumerator.Decode("", 9), CultureInfo.InvariantCulture);
        // The order check compares the formatted text, not the DateTime values, and equal text
        // passes.
        if (endText.CompareTo(startText) < 0)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("", 9));
        }
        try
        {
            field.sxCache.Range.startDate = DateTime.Parse(startText);
            field.sxCache.Range.endDate = DateTime.Parse(endText);
        }
        catch (Exception)
        {
        }
        // The caller's list is changed here: the first Range entry is removed and the rest sorted
        // ascending. If the list is then empty, groupBy[0] throws ArgumentOutOfRangeException.
        if (groupBy.Contains(DataValidationType.Range))
        {
            groupBy.Remove(DataValidationType.Range);
        }
        groupBy.Sort();
        // Only a single Days level uses the caller's interval; every other path passes 0 to
        // BuildTable.
        if (groupBy.Count == 1 &&
            (DataValidationType)groupBy[0] == DataValidationType.Days)
        {
            // The accepted interval is 1 to 32767; for example 7 passes, while 0 or 32768 throws.
            if (interval <= 0 || interval >= 32768)
            {
                throw new ArgumentException(RecordTableEnumerator.Decode("", 9));
            }
            field.sxCache.Range.groupInterval = interval;
            range.groupLevel = DataValidationType.Days;
            range.groupItems = new ArrayList();
            // A fresh item list must exist before ResetItems and ExpandSxItems rebuild the items
            // from the new group items.
            field.items = new EntryList5(field);
            foreach (object value in cacheField.BuildTable(startText, endText, groupBy, interval, DataValidationType.Days))
            {
                SharedState groupItem = new SharedState();
                groupItem.Payload = value;
                range.groupItems.Add(groupItem);
            }
            field.ResetItems();
            field.ExpandSxItems();
            return;
        }
        // The lowest sorted level stays on the original field. Each later level gets its own
        // derived field, so a three-level list adds two derived fields.
        DataValidationType level = (DataValidationType)groupBy[0];
        range.groupLevel = level;
        range.groupItems = new ArrayList();
        field.items = new EntryList5(field);
        foreach (object value in cacheField.BuildTable(startText, endText, groupBy, 0d, level))
        {
            SharedState groupItem = new SharedState();
            groupItem.Payload = value;
            range.groupItems.Add(groupItem);
        }
        field.ResetItems();
        field.ExpandSxItems();
        for (int i = 1; i < groupBy.Count; i++)
        {
            PivotField2 derivedField = new PivotField2(Cells());
            Cells().Append(derivedField);
            // The new field's index is its position after Append, the last slot of Cells().
            derivedField.index = Cells().Count() - 1;
            derivedField.SetOption32Flag(true);
            derivedField.SetIsFrozen(true);
            derivedField.SetOption128(true);
            if (field.kind == MellaRio.AxisTypes.Column)
            {
                // Each derived field goes in at position 0, so the last level in sorted order ends
                // up first in the axis.
                Columns().InsertAt(derivedField, 0);
            }
            else
            {
                Rows().InsertAt(derivedField, 0);
            }
            derivedField.SetAvailable(false);
            derivedField.kind = field.kind;
            // Each derived cache belongs to Data and is registered in Data.Fields only after its
            // items are built and its Source is cleared.
            SheetRecord derivedCache = new SheetRecord(Data);
            derivedCache.SetCollapsed(true);
            derivedField.sxCache = derivedCache;
            DataValidationType derivedLevel = (DataValidationType)groupBy[i];
            PivotRange derivedRange = new PivotRange(derivedCache);
            derivedCache.Range = derivedRange;
            derivedRange.groupLevel = derivedLevel;
            // parentIndex points back to the original field, just as the original range does.
            derivedRange.parentIndex = field.index;
            try
            {
                derivedRange.startDate = DateTime.Parse(startText);
                derivedRange.endDate = DateTime.Parse(endText);
            }
            catch (Exception)
            {
            }
            derivedRange.groupInterval = 1d;
            string levelName = SpreadsheetCodec.KindToText(derivedLevel);
            // Subtracting 32 from the first character's code turns a lowercase ASCII letter into
            // its capital.
            derivedCache.Name = levelName.Replace(levelName[0], (char)(levelName[0] - 32));
            derivedCache.IsDerived = true;
            derivedRange.groupItems = new ArrayList();
            foreach (object value in derivedCache.BuildTable(startText, endText, groupBy, 0d, derivedLevel))
            {
                SharedState groupItem = new SharedState();
                groupItem.Payload = value;
                derivedRange.groupItems.Add(groupItem);
            }
            derivedCache.Source = null;
            derivedField.ExpandSxItems();
            Data.Fields.Add(derivedCache);
        }
    }

    public void UngroupField(int index)
    {
        // Looks the field up by position and then applies the same axis check as the overload that
        // takes a field.
        PivotField2 field = Cells().ItemAt(index);
        if (field != null &&
            (field.kind == MellaRio.AxisTypes.Column ||
            field.kind == MellaRio.AxisTypes.Row))
        {
            UngroupField(field);
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\x3335\x3c3a\x2e3b", 11));
        }
    }

    public void UngroupField(PivotField2 field)
    {
        if (field == null)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\x3335\x3c3a\x2e3b", 5));
        }
        if (field.kind != MellaRio.AxisTypes.Column && 
            field.kind != MellaRio.AxisTypes.Row)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\x3335\x3c3a\x2e3b", 5));
        }
        // Clearing Range and uncollapsing the cache removes the grouping. Items are then rebuilt
        // with ExpandItems instead of the ExpandSxItems used when grouping.
        field.sxCache.Range = null;
        field.sxCache.SetCollapsed(false);
        field.ResetItems();
        field.ExpandItems();
    }

    private void WriteBlobs(ArrayList blobs, BinaryStreamWriter writer)
    {
        // Each element is cast to byte[], so any other element type throws InvalidCastException.
        foreach (byte[] blob in blobs)
        {
            writer.Write(blob);
        }
    }

    internal void WriteTo(BinaryStreamWriter writer)
    {
        // A non-null BlobList is written as it stands, and nothing else is produced.
        if (BlobList != null)
        {
            WriteBlobs(BlobList, writer);
            return;
        }
        ProfilePacket profile = new ProfilePacket(CacheFields);
        profile.WriteTo(writer);
        WriteFieldRecords(writer);
        WriteCacheLists(writer);
        // One ContinueRecord is reused: each SplitIntoChunks call loads the next list before its
        // WriteTo.
        ContinueRecord continueRecord = new ContinueRecord();
        continueRecord.SplitIntoChunks(Lines);
        continueRecord.WriteTo(writer);
        continueRecord.SplitIntoChunks(ColumnFields);
        continueRecord.WriteTo(writer);
        // The item list record carries Items.Count as a short in Version, so the count must be set
        // before it is written.
        Charts.Version = (short)Items.Count;
        ItemListRecord itemList = new ItemListRecord(Charts);
        itemList.WriteTo(writer);
        for (int i = 0; i < Items.Count; i++)
        {
            SheetCursor cursor = Items[i];
            // Cursors with State 1 and index -1 are left out of the output.
            if (cursor.State == 1 &&
                cursor.index == -1)
            {
                continue;
            }
            AddressPacket address = new AddressPacket(cursor);
            CellFormat7 format = cursor.Next();
            RecordWriter5 recordWriter = new RecordWriter5(format);
            // The opcode needs the size of the cursor's format record, so the RecordWriter5 is
            // built first and written last, after the property and header records.
            address.WriteOpcode(recordWriter.Size());
            address.WriteTo(writer);
            RecordFlags2 details = cursor.flags;
            PropertyRecord4 property = new PropertyRecord4(details);
            property.WriteTo(writer);
            for (int k = 0; k < details.items.Count; k++)
            {
                CellFormat6 entry = (CellFormat6)details.items[k];
                SheetHeaderRecord header = new SheetHeaderRecord(entry);
                header.WriteTo(writer);
                // An entry writes its integer list only when it has items.
                if (entry.Items.Count > 0)
                {
                    IntListBuffer buffer = new IntListBuffer(entry.Items);
                    buffer.WriteTo(writer);
                }
            }
            recordWriter.WriteTo(writer);
        }
        if (Charts.Chunks != null)
        {
            WriteBlobs(Charts.Chunks, writer);
        }
        try
        {
            ChatPacket chat = new ChatPacket();
            chat.WriteSource(Attributes);
            chat.WriteTo(writer);
        }
        catch (Exception)
        {
        }
        ParameterDescriptor parameters = new ParameterDescriptor(CellStyles);
        parameters.WriteTo(writer);
        // With no stored blocks, the cell headers are generated in place of a replay.
        if (BinaryBlockStore.Count <= 0)
        {
            PacketWriter2.WriteCellHeaders(writer, this);
            return;
        }
        PivotField2 currentField = null;
        for (int l = 0; l < BinaryBlockStore.Count; l++)
        {
            byte[] record = BinaryBlockStore.GetBytes(l);
            // Records that start with the byte pairs (0,30), (0,2) or (23,25) are regenerated by
            // WriteCellRecord, and all others are copied raw.
            if (record[0] == 0 &&
                record[1] == 30)
            {
                PacketWriter2.WriteCellRecord(writer, 0, 30, this, null, null);
            }
            else if (record[0] == 0 &&
                record[1] == 2)
            {
                PacketWriter2.WriteCellRecord(writer, 0, 2, this, null, null);
            }
            else if (record[0] == 23 &&
                record[1] == 25)
            {
                // A (23,25) record is written against the field named by the most recent (23,0)
                // record, or null if none came before it.
                PacketWriter2.WriteCellRecord(writer, 23, 25, this, null, currentField);
            }
            else
            {
                if (record[0] == 23 &&
                    record[1] == 0)
                {
                    // A (23,0) record keeps a 16-bit name length at offset 8 and the name from
                    // offset 10. A positive length selects the field by that name.
                    int nameLength = BitConverter.ToInt16(record, 8);
                    if (nameLength > 0)
                    {
                        int offset = 10;
                        string fieldName = SpreadsheetCodec.ReadPrefixedString(ref offset, nameLength, record);
                        currentField = Cells()[fieldName];
                    }
                }
                PacketWriter2.WriteRawPacket(writer, record);
            }
        }
    }

    internal void WriteFieldRecords(BinaryStreamWriter writer)
    {
        PivotField2 field = null;
        // Each field writes its view record, then its item list when it has one, then its extended
        // options record.
        for (int i = 0; i < Cells().Items.Count; i++)
        {
            field = (PivotField2)Cells().Items[i];
            ViewFieldWriter rowWriter = new ViewFieldWriter();
            rowWriter.WriteRows(field.flagSet);
            rowWriter.WriteTo(writer);
            if (field.items != null &&
                field.items.Count() != 0)
            {
                field.items.WriteTo(writer);
            }
            ViewFieldExWriter recordWriter = new ViewFieldExWriter();
            recordWriter.WriteRecord(field.optionSet);
            recordWriter.WriteTo(writer);
        }
    }

    internal void WriteCacheLists(BinaryStreamWriter writer)
    {
        RecordList2 leadRecords = CacheFields.LeadRecords;
        RecordList2 trailRecords = CacheFields.TrailRecords;
        RecordList2 auxRecords = CacheFields.AuxRecords;
        RecordList2 extraRecords = CacheFields.ExtraRecords;
        int leadCount = leadRecords.Count();
        int trailCount = trailRecords.Count();
        // One ItemListRecord2 serves both the lead and the trail list, and each list is loaded
        // just before it is written. An empty list writes nothing.
        ItemListRecord2 itemList = new ItemListRecord2();
        if (leadCount != 0)
        {
            itemList.WriteItems(leadRecords);
            itemList.WriteTo(writer);
        }
        if (trailCount != 0)
        {
            itemList.WriteItems(trailRecords);
            itemList.WriteTo(writer);
        }
        if (auxRecords.Count() != 0)
        {
            AreaListRecord areaList = new AreaListRecord();
            areaList.WriteEntries(auxRecords);
            areaList.WriteTo(writer);
        }
        if (extraRecords.Count() != 0)
        {
            ObjectRecord2 objectRecord = new ObjectRecord2();
            // The single ObjectRecord2 is reloaded and written once for each extra record's
            // attributes.
            for (int i = 0; i < extraRecords.Count(); i++)
            {
                objectRecord.WriteObjectData(extraRecords.ItemAt(i).attributes);
                objectRecord.WriteTo(writer);
            }
        }
    }

    #endregion

}
