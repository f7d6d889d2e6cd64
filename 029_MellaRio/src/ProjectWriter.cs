/*
 * Serializes one worksheet part into a binary record stream held in memory, then stores that
 * stream as a named entry in an archive. Save records which part to write. WriteBody then writes a
 * begin record, a fixed sequence of sections and an end record into the shared buffer, and the
 * finished buffer is passed to SpreadsheetPackageWriter.WriteStreamEntry. Most sections sit
 * between a start record and a matching end record, and many are skipped when their source
 * collection is empty or absent. Every private writer appends to the same buffer field, so the
 * call order in WriteBody is the record order in the output.
 */
using System.Collections;
using System.IO;

internal class ProjectWriter
{
    /// <summary>
    /// Package-level source of the shared string table; every cell-format and track record is
    /// encoded against it.
    /// </summary>
    private  PackageWriter5 package;
    /// <summary>
    /// Workbook taken from the target package in the constructor; the color records and cell-format
    /// records resolve against it.
    /// </summary>
    private  Workbook2 workbook;
    /// <summary>
    /// Receives every record of the part. It is created in the constructor and released at the end
    /// of Save, so each instance can be saved only once.
    /// </summary>
    private  MemoryStream buffer;
    private  SpreadsheetPackageWriter owner;
    /// <summary>
    /// Part being written. It stays null until Save assigns it, and WriteBody and most helpers read
    /// from it.
    /// </summary>
    private  PackageWriter4 part;

    internal ProjectWriter(SpreadsheetPackageWriter packageWriter, PackageWriter5 target)
    {
        package = target;
        owner = packageWriter;
        workbook = target.Workbook;
        buffer = new MemoryStream();
    }

    /// <summary>
    /// The part must be assigned before WriteBody runs, because nearly every section reads from it.
    /// The buffer is complete when WriteStreamEntry receives it, and it is closed only after that
    /// call.
    /// </summary>
    internal void Save(PackageWriter4 sheetPart, string entryName, ArchiveWriter destination)
    {
        part = sheetPart;
        WriteBody();
        SpreadsheetPackageWriter.WriteStreamEntry(entryName, buffer, destination);
        buffer.Close();
        buffer = null;
    }

    /// <summary>
    /// The begin record and the end record frame the whole body. The sheet view, image info, cell
    /// format runs and tracks are always written. The remaining sections depend on their data being
    /// present. Reordering these calls reorders the records in the output.
    /// </summary>
    private void WriteBody()
    {
        Worksheet2 sheet = part.Workbook;
        BiffRecord beginRecord = new BiffRecord(129);
        beginRecord.WriteTo(buffer);
        TextRecordWriter textRecord = new TextRecordWriter();
        textRecord.WriteRecord(sheet);
        textRecord.WriteTo(buffer);
        this.WriteSheetView();
        this.WriteImageInfo(sheet, workbook);
        WriteCellFormatRuns();
        WriteTracks();
        // The print options record is written only when the sheet has a current format.
        if (part.Workbook.CurrentFormat() != null)
        {
            PrintOptionsRecord printOptions = new PrintOptionsRecord(sheet.Format());
            printOptions.WriteTo(buffer);
        }
        if (sheet.FilterCount() > 0)
        {
            WriteNode(sheet.Filters(), buffer);
        }
        // A range list is written only when the notifier collection exists and holds at least one
        // range.
        if (sheet.Context().Notifier() != null && sheet.Context().Notifier().Count != 0)
        {
            this.WriteRanges(sheet);
        }
        if (sheet.Subtotals != null && sheet.Subtotals2().Count != 0)
        {
            WriteConditionalFormats(sheet);
        }
        if (sheet.Rows2().Count != 0)
        {
            WriteSharedFormulas(sheet);
        }
        // Format entries are written one record each, with no surrounding start or end record.
        if (part.FormatEntries != null && part.FormatEntries.Count > 0)
        {
            WriteFormatEntries();
        }
        WritePageSetup(sheet);
        // The next four optional records are each written only when their relation id or output
        // string is set. They follow a fixed order.
        if (part.PrimaryPart.MarkupRelationId != null)
        {
            StringPacket3 stringPacket = new StringPacket3(part.PrimaryPart.MarkupRelationId);
            stringPacket.WriteTo(buffer);
        }
        if (part.ImageRelations.Output != null)
        {
            UnicodeStringRecord2 unicodeRecord = new UnicodeStringRecord2(part.ImageRelations.Output);
            unicodeRecord.WriteTo(buffer);
        }
        if (part.DefinedNames.Output != null)
        {
            StringRecord5 stringRecord = new StringRecord5(part.DefinedNames.Output);
            stringRecord.WriteTo(buffer);
        }
        if (part.ImageRelationId != null)
        {
            LabelPacket labelPacket = new LabelPacket(part.ImageRelationId);
            labelPacket.WriteTo(buffer);
        }
        WriteAttributeChunks();
        WriteReferenceEntries();
        WriteEntryNames();
        BiffRecord endRecord = new BiffRecord(130);
        endRecord.WriteTo(buffer);
    }

    /// <summary>
    /// Writes one attribute chunk per image descriptor, between start record 638 and end record
    /// 640. Nothing is written, not even the bracket, when the list is empty.
    /// </summary>
    private void WriteAttributeChunks()
    {
        ArrayList intervalRecords = part.ImageDescriptors;
        int intervalRecordsCount = intervalRecords.Count;
        if (intervalRecordsCount == 0)
        {
            return;
        }
        BiffRecord startRecord = new BiffRecord(638);
        startRecord.WriteTo(buffer);
        for (int intervalId = 0; intervalId < intervalRecords.Count; intervalId++)
        {
            ImageDescriptor descriptor = (ImageDescriptor)intervalRecords[intervalId];
            AttributeChunk chunk = new AttributeChunk(descriptor);
            chunk.WriteTo(buffer);
        }
        BiffRecord endRecord = new BiffRecord(640);
        endRecord.WriteTo(buffer);
    }

    /// <summary>
    /// Skips the whole section when the workbook has no pictures object or when its reference list
    /// is empty. Otherwise each reference entry becomes one two-string packet between records 643
    /// and 645.
    /// </summary>
    private void WriteReferenceEntries()
    {
        if (part.Workbook.Pictures == null || part.Workbook.Pictures.References.Count == 0)
        {
            return;
        }
        BiffRecord startRecord = new BiffRecord(643);
        startRecord.WriteTo(buffer);
        ArrayList queryTableFieldCollection = part.Workbook.Pictures.References;
        for (int intervalId = 0; intervalId < queryTableFieldCollection.Count; intervalId++)
        {
            ReferenceEntry entry = (ReferenceEntry)queryTableFieldCollection[intervalId];
            TwoStringPacket packet = new TwoStringPacket(entry);
            packet.WriteTo(buffer);
        }
        BiffRecord endRecord = new BiffRecord(645);
        endRecord.WriteTo(buffer);
    }

    /// <summary>
    /// The start record carries the number of names, so a reader knows how many string records
    /// follow before end record 662. The names come from the dictionary's values, in its
    /// enumeration order.
    /// </summary>
    private void WriteEntryNames()
    {
        int paletteArraySize = part.EntryNames.Count;
        if (paletteArraySize == 0)
        {
            return;
        }
        BiffRecord startRecord = new BiffRecord(660, paletteArraySize);
        startRecord.WriteTo(buffer);
        IEnumerator enumerator = part.EntryNames.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string progId = (string)enumerator.Current;
            UnicodeStringRecord3 nameRecord = new UnicodeStringRecord3(progId);
            nameRecord.WriteTo(buffer);
        }
        BiffRecord endRecord = new BiffRecord(662);
        endRecord.WriteTo(buffer);
    }

    private void WriteImageInfo(Worksheet2 sheet, Workbook2 book)
    {
        ImageInfoChunk codePageRecord = new ImageInfoChunk(sheet, book);
        codePageRecord.WriteTo(buffer);
    }

    /// <summary>
    /// Static and stream-agnostic, so it writes to whatever output it is given. WriteBody passes
    /// the part buffer. It writes the range payload first, then one block per store entry, then
    /// closing record 162. Each block is a header, a body that depends on the entry kind, and end
    /// record 164.
    /// </summary>
    internal static void WriteNode(CellRangeState state, MemoryStream output)
    {
        QuadPayload rangePayload = new QuadPayload(state.CurrentRange);
        rangePayload.WriteTo(output);
        for (int index = 0; index < state.CellStore().Count; index++)
        {
            StyleEntry2 entry = state.CellStore().GetEntry(index);
            // Entries of kind 6 are skipped entirely, so they get neither a header nor an end
            // record.
            if (entry.Kind() == (ChartType2)6)
            {
                continue;
            }
            PageHeaderRecord pageHeader = new PageHeaderRecord(entry);
            pageHeader.WriteTo(output);
            switch (entry.Kind())
            {
                case 0:
                    CellStyle10 cellStyle = (CellStyle10)entry.Value();
                    NumericValueRecord numericRecord = new NumericValueRecord();
                    numericRecord.WriteNumericValue(cellStyle);
                    numericRecord.WriteTo(output);
                    break;
                case (ChartType2)1:
                    CriteriaCollection criteria = (CriteriaCollection)entry.Value();
                    // The flag is 1 only when match-any is set and there are at least two
                    // criteria. Match-any with a single criterion still writes 0.
                    int matchFlag = 0;
                    if (criteria.MatchAny() && criteria.Count > 1)
                    {
                        matchFlag = 1;
                    }
                    // Record 172 opens the criteria list and record 173 closes it, with one value
                    // record per criterion in between.
                    BiffRecord criteriaStart = new BiffRecord(172, matchFlag);
                    criteriaStart.WriteTo(output);
                    for (int criteriaIndex = 0; criteriaIndex < criteria.Count; criteriaIndex++)
                    {
                        Binding binding = criteria.GetCriteria(criteriaIndex);
                        ValueRecord valueRecord = new ValueRecord();
                        valueRecord.EncodeValue(binding);
                        valueRecord.WriteTo(output);
                    }
                    BiffRecord criteriaEnd = new BiffRecord(173);
                    criteriaEnd.WriteTo(output);
                    break;
                case (ChartType2)2:
                    PeriodWindow period = (PeriodWindow)entry.Value();
                    CellValueRecord cellValueRecord = new CellValueRecord();
                    cellValueRecord.WriteCellValue(period);
                    cellValueRecord.WriteTo(output);
                    break;
                case (ChartType2)3:
                    ConditionCollection conditions = (ConditionCollection)entry.Value();
                    FontFamilyRecord familyRecord = new FontFamilyRecord(conditions);
                    familyRecord.WriteTo(output);
                    // A condition item is either a DateSpec or a string. Every item that is not a
                    // DateSpec is cast to string, and the list is closed by record 166.
                    for (int conditionIndex = 0; conditionIndex < conditions.Count; conditionIndex++)
                    {
                        object item = conditions[conditionIndex];
                        if (item is DateSpec)
                        {
                            HeaderPacket headerPacket = new HeaderPacket();
                            headerPacket.WriteHeader((DateSpec)item);
                            headerPacket.WriteTo(output);
                        }
                        else
                        {
                            ExternalNameRecord nameRecord = new ExternalNameRecord((string)item);
                            nameRecord.WriteTo(output);
                        }
                    }
                    BiffRecord conditionsEnd = new BiffRecord(166);
                    conditionsEnd.WriteTo(output);
                    break;
                case (ChartType2)4:
                    ViewSlot viewSlot = (ViewSlot)entry.Value();
                    NumericValueRecord2 valueBytes = new NumericValueRecord2();
                    valueBytes.WriteValueBytes(viewSlot);
                    valueBytes.WriteTo(output);
                    break;
                case (ChartType2)5:
                    ItemState itemState = (ItemState)entry.Value();
                    FlagWriter flagWriter = new FlagWriter();
                    flagWriter.WriteFlags(itemState);
                    flagWriter.WriteTo(output);
                    break;
            }
            BiffRecord entryEnd = new BiffRecord(164);
            entryEnd.WriteTo(output);
        }
        BiffRecord record = new BiffRecord(162);
        record.WriteTo(output);
    }

    /// <summary>
    /// Writes three records built from the sheet's ActiveCell() result. Then come two optional
    /// vector lists, each closed by its own end record (393 and 395). The page style, with closing
    /// record 480, comes last.
    /// </summary>
    private void WritePageSetup(Worksheet2 sheet)
    {
        PageSetup2 twbSettings = sheet.ActiveCell();
        FlagsRecord flagsRecord = new FlagsRecord(sheet.ActiveCell());
        flagsRecord.WriteTo(buffer);
        SixPartHeaderPacket headerPacket = new SixPartHeaderPacket(sheet.ActiveCell());
        headerPacket.WriteTo(buffer);
        AxisFormatRecord axisRecord = new AxisFormatRecord(sheet.ActiveCell());
        axisRecord.WriteTo(buffer);
        // The calculator vectors are written only when there is at least one. The count header
        // comes first, so a reader knows how many vectors follow.
        if (sheet.Calculator().Count > 0)
        {
            CountHeaderSerializer sheetLayoutRecord = new CountHeaderSerializer(sheet);
            sheetLayoutRecord.WriteTo(buffer);
            for (int tVPageIndex = 0; tVPageIndex < sheet.Calculator().Count; tVPageIndex++)
            {
                HeaderWriter vectorWriter = new HeaderWriter();
                vectorWriter.WriteVector(sheet.Calculator()[tVPageIndex]);
                vectorWriter.WriteTo(buffer);
            }
            BiffRecord vectorsEnd = new BiffRecord(393);
            vectorsEnd.WriteTo(buffer);
        }
        // The packed vectors use the same layout as the list above: an item count record, one
        // packed vector per style, then end record 395.
        if (sheet.Styles2().Count > 0)
        {
            ItemCountRecord itemCountRecord = new ItemCountRecord(sheet);
            itemCountRecord.WriteTo(buffer);
            for (int tVPageIndex = 0; tVPageIndex < sheet.Styles2().Count; tVPageIndex++)
            {
                HeaderWriter packedWriter = new HeaderWriter();
                packedWriter.WritePackedVector(sheet.Styles2()[tVPageIndex]);
                packedWriter.WriteTo(buffer);
            }
            BiffRecord packedEnd = new BiffRecord(395);
            packedEnd.WriteTo(buffer);
        }
        // The page style uses the settings captured at the top of this method, so it is written
        // after both vector lists.
        this.WritePageStyle(twbSettings);
    }

    private void WritePageStyle(PageSetup2 pageSetup)
    {
        StyleSerializer styleSerializer = new StyleSerializer();
        styleSerializer.SerializeStyle(pageSetup);
        styleSerializer.WriteTo(buffer);
        BiffRecord endRecord = new BiffRecord(480);
        endRecord.WriteTo(buffer);
    }

    private void WriteFormatEntries()
    {
        for (int intervalId = 0; intervalId < part.FormatEntries.Count; intervalId++)
        {
            CellLink cellLink = (CellLink)part.FormatEntries[intervalId];
            StringTableRecord stringTable = new StringTableRecord();
            stringTable.EncodeStrings(cellLink);
            stringTable.WriteTo(buffer);
        }
    }

    /// <summary>
    /// Repeats the emptiness check made in WriteBody, so a direct call with no formulas writes
    /// nothing. The count record is followed by one serialized record per shared formula, and
    /// record 574 closes the list.
    /// </summary>
    private void WriteSharedFormulas(Worksheet2 sheet)
    {
        if (sheet.Rows2().Count == 0)
        {
            return;
        }
        CountRecord countRecord = new CountRecord();
        countRecord.WriteCount(sheet.Rows2());
        countRecord.WriteTo(buffer);
        for (int i = 0; i < sheet.Rows2().Count; i++)
        {
            SharedFormula formula = sheet.Rows2()[i];
            ObjectSerializer serializer = new ObjectSerializer();
            serializer.SerializeRecord(formula);
            serializer.WriteTo(buffer);
        }
        BiffRecord endRecord = new BiffRecord(574);
        endRecord.WriteTo(buffer);
    }

    /// <summary>
    /// For each table, writes an entry list record followed by one block per formula cell. Each
    /// block is a message record, an optional typed section and record 464. Record 462 closes each
    /// table.
    /// </summary>
    private void WriteConditionalFormats(Worksheet2 sheet)
    {
        if (sheet.Subtotals2().Count == 0)
        {
            return;
        }
        for (int intervalId = 0; intervalId < sheet.Subtotals2().Count; intervalId++)
        {
            RecordTable table = sheet.Subtotals2().amnw(intervalId);
            EntryListRecord2 entryList = new EntryListRecord2();
            entryList.EncodeEntries(table);
            entryList.WriteTo(buffer);
            for (int recordIndex = 0; recordIndex < table.RecordCount(); recordIndex++)
            {
                FormulaCell3 formulaCell = table.aygd(recordIndex);
                MessageBuilder messageBuilder = new MessageBuilder();
                messageBuilder.BuildMessage(formulaCell);
                messageBuilder.WriteTo(buffer);
                // Value types 4, 3 and 2 add a color scale, a data bar or a style-range section.
                // Any other type writes only the message and the end record.
                if (formulaCell.ValueType == (RecordKind)4)
                {
                    WriteColorScale(formulaCell);
                }
                else if (formulaCell.ValueType == (RecordKind)3)
                {
                    WriteDataBar(formulaCell);
                }
                else if (formulaCell.ValueType == (RecordKind)2)
                {
                    this.WriteStyleRanges(formulaCell);
                }
                BiffRecord condFmtEndRecord = new BiffRecord(464);
                condFmtEndRecord.WriteTo(buffer);
            }
            BiffRecord tableEndRecord = new BiffRecord(462);
            tableEndRecord.WriteTo(buffer);
        }
    }

    /// <summary>
    /// Writes the address flags, then one value chunk per color-scale value in list order, then end
    /// record 466.
    /// </summary>
    private void WriteColorScale(FormulaCell3 formulaCell)
    {
        ColorScaleFormat colorScale = formulaCell.Rules;
        AddressMessageBuilder addressBuilder = new AddressMessageBuilder();
        addressBuilder.BuildAddressFlags(colorScale);
        addressBuilder.WriteTo(buffer);
        for (int i = 0; i < colorScale.CfValues().Count; i++)
        {
            CellValue3 cfValue = colorScale.CfValues()[i];
            this.WriteCfValue(cfValue);
        }
        BiffRecord endRecord = new BiffRecord(466);
        endRecord.WriteTo(buffer);
    }

    private void WriteCfValue(CellValue3 cfValue)
    {
        ScalarChunk chunk = new ScalarChunk(cfValue);
        chunk.WriteTo(buffer);
    }

    /// <summary>
    /// The data bar is written in a fixed order: format record, minimum value, maximum value, fill
    /// color, then end record 468.
    /// </summary>
    private void WriteDataBar(FormulaCell3 formulaCell)
    {
        DataBarFormat cFInfo = formulaCell.Criteria;

        FormatRecord3 wsBoolRecord = new FormatRecord3(cFInfo);
        wsBoolRecord.WriteTo(buffer);
        this.WriteCfValue(cFInfo.MinimumRuleValue);
        this.WriteCfValue(cFInfo.MaximumRuleValue);
        AddressRecord condition = new AddressRecord(cFInfo.FillColorObject(), workbook);
        condition.WriteTo(buffer);
        BiffRecord condFmt12EndRecord = new BiffRecord(468);
        condFmt12EndRecord.WriteTo(buffer);
    }

    /// <summary>
    /// The presence of a header style value controls both an extra value and the back-color record.
    /// This keeps the two counts equal: two values and two colors without a header value, three of
    /// each with one.
    /// </summary>
    private void WriteStyleRanges(FormulaCell3 formulaCell)
    {
        CellStyle4 ranges = formulaCell.Ranges;
        BiffRecord beginRecord = new BiffRecord(469);
        beginRecord.WriteTo(buffer);
        this.WriteCfValue(ranges.NormalStyleValue);
        if (ranges.HeaderStyleValue != null)
        {
            this.WriteCfValue(ranges.HeaderStyleValue);
        }
        this.WriteCfValue(ranges.TotalStyleValue);
        AddressRecord colorRecord = new AddressRecord(ranges.ForeColorRecords, workbook);
        colorRecord.WriteTo(buffer);
        if (ranges.HeaderStyleValue != null)
        {
            colorRecord = new AddressRecord(ranges.BackColorRecords, workbook);
            colorRecord.WriteTo(buffer);
        }
        colorRecord = new AddressRecord(ranges.BorderColorRecords, workbook);
        colorRecord.WriteTo(buffer);
        BiffRecord endRecord = new BiffRecord(470);
        endRecord.WriteTo(buffer);
    }

    private void WriteRanges(Worksheet2 sheet)
    {
        CellRangeCollection ranges = sheet.Context().Notifier();
        // The start record carries the range count, so a reader knows how many bound payloads come
        // before end record 178.
        BiffRecord startRecord = new BiffRecord(177, ranges.Count);
        startRecord.WriteTo(buffer);
        for (int intervalId = 0; intervalId < ranges.Count; intervalId++)
        {
            RangeBounds node = ranges[intervalId];
            IntQuadPayload payload = new IntQuadPayload(node);
            payload.WriteTo(buffer);
        }
        BiffRecord endRecord = new BiffRecord(178);
        endRecord.WriteTo(buffer);
    }

    /// <summary>
    /// Writes runs of cell formats keyed by code, up to a maximum of 16383. A refreshed head entry
    /// fills the gaps between runs and the tail. Consecutive entries whose codes rise by one and
    /// that match IsSameAs are merged into one record covering the span. Example: the default has
    /// code 5 and the entries have codes 2, 3 and 9, with 2 and 3 alike. The records written are
    /// 2..3, a gap of 5..8 using the default, 9..9, and a tail of 10..16383 using the default.
    /// </summary>
    private void WriteCellFormatRuns()
    {
        EntryList3 entries = part.Workbook.Context().FormatTable();
        // The section is skipped only when there are no entries and no head entry that needs
        // refreshing. A refreshable head alone still produces a tail record.
        if (entries.Count == 0 && (entries.HeadEntry == null || !entries.HeadEntry.NeedsRefresh()))
        {
            return;
        }
        BiffRecord startRecord = new BiffRecord(390);
        startRecord.WriteTo(buffer);
        // Until a refreshed default moves it, the limit is 16383, so no gap or tail record can
        // start below the default's own code.
        int limit = 16383;
        AttributeValue defaultValue = entries.HeadEntry;
        // A head entry that does not need refreshing is discarded, and no gap or tail records are
        // written.
        if (defaultValue != null)
        {
            if (defaultValue.NeedsRefresh())
            {
                AttributeValue refreshed = new AttributeValue(defaultValue.GetCode(), part.Workbook, entries.Scale, defaultValue);
                defaultValue = refreshed;
                limit = refreshed.GetCode();
            }
            else
            {
                defaultValue = null;
            }
        }
        int next = 0;
        int index = 0;
        while (index < entries.Count)
        {
            AttributeValue current = entries.ReadEntry(index);
            // A gap record is written only when this entry does not follow directly after the
            // previous run, a default exists, and the entry's code lies above the limit. The gap
            // starts at whichever is larger, next or the limit, and ends just before this entry's
            // code.
            if (current.GetCode() - next != 0 && defaultValue != null && current.GetCode() > limit)
            {
                if (next < limit)
                {
                    next = limit;
                }
                defaultValue.SetCode(next);
                BorderFormatRecord gapRecord = new BorderFormatRecord();
                gapRecord.WriteCellFormat(defaultValue, current.GetCode() - 1, workbook.Sheets().rie(), package.Relations.stringTable);
                gapRecord.WriteTo(buffer);
            }
            current.GetHandle();
            int run = 0;
            index++;
            // Extends the run while the following entry's code is exactly current + run + 1 and
            // its format matches. When the run breaks, index steps back one, so the outer index++
            // lands on the entry that broke it.
            while (index < entries.Count)
            {
                AttributeValue following = entries.ReadEntry(index);
                if (following.GetCode() != current.GetCode() + run + 1 || !current.IsSameAs(following))
                {
                    index--;
                    break;
                }
                run++;
                index++;
            }
            BorderFormatRecord runRecord = new BorderFormatRecord();
            runRecord.WriteCellFormat(current, current.GetCode() + run, workbook.Sheets().rie(), package.Relations.stringTable);
            runRecord.WriteTo(buffer);
            // Next is the first code after this run, and it is used for the following gap check
            // and the tail record.
            next = current.GetCode() + run + 1;
            index++;
        }
        // The tail runs from the larger of next and the limit up to 16383. It is written only
        // while next has not passed 16383, that is, when the last run did not already reach the
        // maximum.
        if (defaultValue != null && next <= 16383)
        {
            if (next < limit)
            {
                next = limit;
            }
            defaultValue.SetCode(next);
            BorderFormatRecord tailRecord = new BorderFormatRecord();
            tailRecord.WriteCellFormat(defaultValue, 16383, workbook.Sheets().rie(), package.Relations.stringTable);
            tailRecord.WriteTo(buffer);
        }
        BiffRecord endRecord = new BiffRecord(391);
        endRecord.WriteTo(buffer);
    }

    /// <summary>
    /// Wraps all tracks between records 145 and 146. A track with events is written with its cell
    /// records, and a track without events gets only a header with columns 0 and 0.
    /// </summary>
    private void WriteTracks()
    {
        BiffRecord startRecord = new BiffRecord(145);
        startRecord.WriteTo(buffer);

        Allocator autoFilterWorksheetCollection = part.Workbook.Context();
        for (int intervalId = 0; intervalId < autoFilterWorksheetCollection.Cells().Count; intervalId++)
        {
            Track track = autoFilterWorksheetCollection.Cells().GetBlock(intervalId);
            if (track.Events().Count != 0)
            {
                this.WriteTrackCells(autoFilterWorksheetCollection, track, track.Events());
            }
            else
            {
                this.WriteTrack(track);
            }
        }
        BiffRecord endRecord = new BiffRecord(146);
        endRecord.WriteTo(buffer);
    }

    /// <summary>
    /// Starts at the first channel after the given one for which a track exists, and searches up to
    /// the channel of the last track. From that track it writes a bare header for every remaining
    /// track in the collection. Nothing is written if no later channel has a track. The collection
    /// must not be empty, because the last block is read directly.
    /// </summary>
    private void WriteTracksAfter(Allocator allocator, int channel)
    {
        int lastChannel = allocator.Cells().GetBlock(allocator.Cells().Count - 1).channel;
        channel++;
        int trackIndex = -1;
        while (channel <= lastChannel)
        {
            trackIndex = allocator.Cells().FindBlockIndex(channel);
            if (trackIndex != -1)
            {
                break;
            }
            channel++;
        }
        if (trackIndex == -1)
        {
            return;
        }
        while (trackIndex < allocator.Cells().Count)
        {
            Track currentRange = allocator.Cells().GetBlock(trackIndex);
            FileHeaderRecord headerRecord = new FileHeaderRecord();
            headerRecord.WriteRecord(currentRange, 0, 0, package.Relations.stringTable);
            headerRecord.WriteTo(buffer);
            trackIndex++;
        }
    }

    private void WriteTrack(Track track)
    {
        FileHeaderRecord headerRecord = new FileHeaderRecord();
        headerRecord.WriteRecord(track, 0, 0, package.Relations.stringTable);
        headerRecord.WriteTo(buffer);
    }

    /// <summary>
    /// Writes a bare header for each channel in the inclusive range that has a track. The first
    /// lookup uses FindBlockIndex. After a track is found, later lookups search only from that
    /// index to the end. For example, channels 2 to 4 with tracks on 2 and 4 write two headers, and
    /// the search for 4 starts at the index found for 2.
    /// </summary>
    private void WriteTrackSpan(Allocator allocator, int firstChannel, int lastChannel)
    {
        int found = -1;
        int previous = -1;
        for (int channel = firstChannel; channel <= lastChannel; channel++)
        {
            if (previous == -1)
            {
                found = allocator.Cells().FindBlockIndex(channel);
            }
            else
            {
                found = allocator.Cells().SearchBlockIndex(channel, previous, allocator.Cells().Count - 1);
            }
            if (found != -1)
            {
                Track range = allocator.Cells().GetBlock(found);
                FileHeaderRecord headerRecord = new FileHeaderRecord();
                headerRecord.WriteRecord(range, 0, 0, package.Relations.stringTable);
                headerRecord.WriteTo(buffer);
                previous = found;
            }
        }
    }

    /// <summary>
    /// The cell list must not be empty, because the header takes its column span from the first and
    /// last cells. That is why WriteTracks calls this method only when the track has events.
    /// </summary>
    private void WriteTrackCells(Allocator allocator, Track track, ArrayList cells)
    {
        Hashtable relations = package.Relations.stringTable;
        int fcolumn = ((Cell)cells[0]).Column();
        int lcolumn = ((Cell)cells[cells.Count - 1]).Column();
        FileHeaderRecord headerRecord = new FileHeaderRecord();
        headerRecord.WriteRecord(track, fcolumn, lcolumn, relations);
        headerRecord.WriteTo(buffer);
        Cell previous = null;
        for (int i = 0; i < cells.Count; i++)
        {
            Cell current = (Cell)cells[i];
            bool flag;
            if (previous == null)
            {
                flag = true;
            }
            else
            {
                // The flag is true for the first cell and whenever a column is skipped. Columns 3
                // then 4 give false, and columns 3 then 5 give true. Only the writers that take a
                // flag receive it.
                flag = !(previous.Column() + 1 == current.Column());
            }
            switch (current.ValueKind2())
            {
                case 0:
                    ReferenceRecord2 referenceRecord = new ReferenceRecord2();
                    referenceRecord.WriteReference(flag, current, relations);
                    referenceRecord.WriteTo(buffer);
                    break;
                case (FillMode3)1:
                    TableKeyRecordWriter keyWriter = new TableKeyRecordWriter();
                    keyWriter.WriteKeyRecord(current, relations);
                    keyWriter.WriteTo(buffer);
                    break;
                // Kinds 2, 3 and 8 share the packet writer, and kinds 4 and 5 share the table
                // writer. A kind not listed here writes no value record.
                case (FillMode3)2:
                case (FillMode3)3:
                case (FillMode3)8:
                    RecordPacketWriter packetWriter = new RecordPacketWriter();
                    packetWriter.WriteRecord(flag, current, relations);
                    packetWriter.WriteTo(buffer);
                    break;
                case (FillMode3)4:
                case (FillMode3)5:
                    TableRecordWriter tableWriter = new TableRecordWriter();
                    tableWriter.WriteTableRecord(current, relations);
                    tableWriter.WriteTo(buffer);
                    break;
                case (FillMode3)6:
                    SheetReferenceRecord sheetReference = new SheetReferenceRecord();
                    sheetReference.WriteReferenceData(flag, current, relations);
                    sheetReference.WriteTo(buffer);
                    break;
                case (FillMode3)7:
                    MappedValuePayload mappedValue = new MappedValuePayload();
                    mappedValue.WriteMappedValue(flag, current, relations);
                    mappedValue.WriteTo(buffer);
                    break;
            }
            previous = current;
            // After the value record, a cell that is a record may add one more record: a data
            // header when it has data, otherwise an extended record when it is locked.
            if (current.IsRecord())
            {
                if (current.HasData())
                {
                    HeaderRecordBuilder headerBuilder = new HeaderRecordBuilder(current.Handle());
                    headerBuilder.WriteTo(buffer);
                }
                else if (current.IsLocked())
                {
                    ExtendedDataRecord extendedRecord = new ExtendedDataRecord(current.Handle());
                    extendedRecord.WriteTo(buffer);
                }
            }
        }
    }

    /// <summary>
    /// Opens with record 133 and closes with records 138 and then 134. The view record comes first,
    /// then the optional shape record, then one header per selection.
    /// </summary>
    private void WriteSheetView()
    {
        BiffRecord startRecord = new BiffRecord(133);
        startRecord.WriteTo(buffer);

        SheetViewRecord sheetViewRecord = new SheetViewRecord();
        sheetViewRecord.WriteSheetView(part.Workbook);
        sheetViewRecord.WriteTo(buffer);
        if (part.Workbook.CurrentCells() != null)
        {
            ShapeRecord2 shapeRecord = new ShapeRecord2();
            shapeRecord.FillShapeRecord(part.Workbook);
            shapeRecord.WriteTo(buffer);
        }
        if (part.Workbook.AutoFilter() != null)
        {
            EntryList7 selections = part.Workbook.AutoFilter();
            for (int intervalId = 0; intervalId < selections.Count; intervalId++)
            {
                CellSelection selection = (CellSelection)selections[intervalId];
                HeaderRecord headerRecord = new HeaderRecord();
                headerRecord.WriteHeader(selection);
                headerRecord.WriteTo(buffer);
            }
        }
        BiffRecord viewEndRecord = new BiffRecord(138);
        viewEndRecord.WriteTo(buffer);
        BiffRecord endRecord = new BiffRecord(134);
        endRecord.WriteTo(buffer);
    }
}
