/*
 * Serializes one worksheet session into a binary record stream, pulling calculation settings, page
 * setup, protection, cells, groups, hyperlinks and filters from a WorkbookContext and writing them
 * as typed records through a BinaryStreamWriter. WriteSession sets the order: a mode packet, a
 * reserved index record, the settings written by WriteOffset, a reserved 14-byte record, the body
 * from the SheetStreamWriter, and then the records from WriteRecords and an end record. Once the
 * body is written, the writer seeks back into the reserved areas to fill in the row range, the
 * record span and the absolute offsets, so the writer must be seekable. Many records are optional
 * and are skipped when their source is null, empty or at a default value.
 */
using System;
using System.Collections;

class SessionWriter
{
    /// <summary>
    /// Nearly all sheet data comes from context; worksheet, evaluation and workbook are looked up
    /// from it once in the constructor, while WriteOffset reads some of the same objects again
    /// through context.
    /// </summary>
    private WorkbookContext context;
    private Worksheet2 worksheet;
    private EvaluationContext evaluation;
    private Workbook2 workbook;
    /// <summary>
    /// Supplies the sheet body and also its row range, record start and span, and the offset list
    /// that WriteIndexRecordInSection copies into the reserved areas.
    /// </summary>
    private SheetStreamWriter sheetWriter;

    /// <summary>
    /// Resolves the worksheet, then the evaluation context, then the workbook, because the workbook
    /// is reached only through the evaluation context.
    /// </summary>
    internal SessionWriter(WorkbookContext workbookContext, SheetStreamWriter streamWriter)
    {
        context = workbookContext;
        worksheet = context.GetWorksheet();
        evaluation = workbookContext.GetEvaluationContext();
        workbook = evaluation.GetWorkbook();
        sheetWriter = streamWriter;
    }

    internal void WriteSession(BinaryStreamWriter writer)
    {
        long posBegPosL;
        int posIndex;

        // The mode packet comes first and carries the sheet type and the workbook version.
        ModeConfigPacket modeConfig = new ModeConfigPacket(context.GetSheetType(), workbook.GetVersion());
        modeConfig.Serialize(writer);

        // posBegPosL marks the start of the index record; WriteOffset passes it on to
        // PatchIndexOffset, and WriteIndexRecordInSection uses it to place the row range and
        // offsets.
        posBegPosL = writer.GetPosition();
        // The number of offset slots is taken before WriteOutput runs, but
        // WriteIndexRecordInSection writes one entry per offset present after output, so the count
        // must not change in between or the entries run into the following records.
        WriteIndexPlaceholder(writer, sheetWriter.offsets.GetCount());
        WriteOffset(writer, posBegPosL);

        // Record 512 with a 14-byte zero body, reserved for the row range and record start and
        // span that are filled in after the body is written.
        writer.WriteInt16(512);
        writer.WriteInt16(14);
        for (int i = 0; i < 14; ++i)
        {
            writer.Write((byte)0);
        }

        // posIndex is the position just past the 14 reserved bytes; it serves as the base for the
        // body-relative offsets, and posIndex minus 14 is where the reserved body starts.
        posIndex = (int)writer.GetPosition();

        // Patching has to follow this call, because the row range, record span and offsets are
        // only known once the body has been written.
        sheetWriter.WriteOutput(writer);

        WriteIndexRecordInSection(sheetWriter, writer, posBegPosL, posIndex);

        WriteRecords(writer);

        // The worksheet is reset only when the evaluation options are enabled, and only after
        // every record that reads it has been written.
        if (evaluation.GetOptions().IsEnabled())
        {
            worksheet.Reset();
        }

        EmptyRecord endRecord = new EmptyRecord();
        endRecord.Serialize(writer);
    }

    /// <summary>
    /// Writes the sheet settings, most as a 2-byte type, a 2-byte length and the value, with a few
    /// built by record classes; indexPosition is the start of the reserved index and is used only
    /// by PatchIndexOffset.
    /// </summary>
    internal void WriteOffset(BinaryStreamWriter writer, long indexPosition)
    {
        writer.WriteInt16(13);
        writer.WriteInt16(2);
        // Maps the calculation mode to a value: AutomaticExceptTables gives 0xFFFF, Manual gives
        // 0, and every other mode gives 1.
        switch (context.GetEvaluationContext().GetCalculationSettings().GetCalculationMode())
        {
            case FillPattern3.AutomaticExceptTables:
                writer.Write((ushort)0xFFFF);
                break;
            case FillPattern3.Manual:
                writer.WriteInt16(0);
                break;
            default:
                writer.WriteInt16(1);
                break;
        }

        writer.WriteInt16(12);
        writer.WriteInt16(2);
        writer.Write((ushort)context.GetEvaluationContext().GetCalculationSettings().GetIterationCount());

        writer.WriteInt16(15);
        writer.WriteInt16(2);
        // The value is inverted, so R1C1 style writes 0 and the other style writes 1.
        writer.WriteInt16(context.GetEvaluationContext().GetCalculationSettings().IsR1C1Style() ? 0 : 1);

        writer.WriteInt16(17);
        writer.WriteInt16(2);
        writer.WriteInt16(context.GetEvaluationContext().GetCalculationSettings().IsIterative() ? 1 : 0);

        // The body of this record is 8 bytes long and holds the maximum change value.
        writer.WriteInt16(16);
        writer.WriteInt16(8);
        writer.Write(context.GetEvaluationContext().GetCalculationSettings().GetMaxChange());

        writer.WriteInt16(95);
        writer.WriteInt16(2);
        writer.WriteInt16(context.GetEvaluationContext().GetCalculationSettings().IsRecalcBeforeSave() ? 1 : 0);

        // Page setup supplies the heading, gridline, centering, margin, header and setup values
        // written below.
        Worksheet2 workbookGlobals = context.GetWorksheet();
        StyleRecord4 globalSetting = workbookGlobals.GetPageSetup();

        writer.WriteInt16(42);
        writer.WriteInt16(2);
        writer.WriteInt16(globalSetting.PrintHeadings() ? 1 : 0);

        writer.WriteInt16(43);
        writer.WriteInt16(2);
        writer.WriteInt16(globalSetting.PrintGridlines() ? 1 : 0);

        // Record 130 is always written with value 1, whatever the settings are.
        writer.WriteInt16(130);
        writer.WriteInt16(2);
        writer.WriteInt16(1);

        // The outline buffer is written only when at least one outline level is above zero. For a
        // row level of 2, the size is 17 + 2 * 12 = 41 and the byte value is 3.
        if (workbookGlobals.GetRowOutlineLevel() > 0 || workbookGlobals.GetColumnOutlineLevel() > 0)
        {
            RecordBuffer outline = new RecordBuffer();
            if (workbookGlobals.GetRowOutlineLevel() > 0)
            {
                outline.SetRowOutline((ushort)(17 + workbookGlobals.GetRowOutlineLevel() * 12));
                outline.SetRowOutline((byte)(workbookGlobals.GetRowOutlineLevel() + 1));
            }
            if (workbookGlobals.GetColumnOutlineLevel() > 0)
            {
                outline.SetColumnOutline((ushort)(17 + workbookGlobals.GetColumnOutlineLevel() * 12));
                outline.SetColumnOutline((byte)(workbookGlobals.GetColumnOutlineLevel() + 1));
            }
            outline.Serialize(writer);
        }

        WriteChannel(writer);

        writer.Write(131201);
        // BitConverter returns a new byte array, so the masking below changes only the written
        // bytes and leaves context.sheetFlags untouched; every byte of the array is written.
        byte[] bitsThatWillBeSet = BitConverter.GetBytes(context.sheetFlags);
        // Bit 0 of byte 1 is cleared (254) when percent scale is used and set otherwise.
        if (globalSetting.UsesPercentScale())
        {
            bitsThatWillBeSet[1] &= 254;
        }
        else
        {
            bitsThatWillBeSet[1] |= 1;
        }

        // Bit 6 (64, mask 191) of byte 0 follows summaryRowBelow and bit 7 (128, mask 127) follows
        // summaryColumnRight. For example, byte 0 of 0, with row-below true and column-right
        // false, becomes 64.
        if (context.GetOutlineSettings().summaryRowBelow)
        {
            bitsThatWillBeSet[0] |= 64;
        }
        else
        {
            bitsThatWillBeSet[0] &= 191;
        }

        if (context.GetOutlineSettings().summaryColumnRight)
        {
            bitsThatWillBeSet[0] |= 128;
        }
        else
        {
            bitsThatWillBeSet[0] &= 127;
        }
        writer.Write(bitsThatWillBeSet);

        WriteColumns(writer);

        WriteColumnInfos(writer);

        // The two BoolRecords differ only in their constructor flag: true carries the horizontal
        // breaks and false the vertical breaks.
        BoolRecord recordInterFaceMms = new BoolRecord(true);
        recordInterFaceMms.SetValue(globalSetting.horizontalBreaks);
        recordInterFaceMms.Serialize(writer);

        BoolRecord recordDSF = new BoolRecord(false);
        recordDSF.SetValue(globalSetting.verticalBreaks);
        recordDSF.Serialize(writer);

        writer.WriteInt16(131);
        writer.WriteInt16(2);
        writer.WriteInt16(globalSetting.CenterHorizontally() ? 1 : 0);

        writer.WriteInt16(132);
        writer.WriteInt16(2);
        writer.WriteInt16(globalSetting.CenterVertically() ? 1 : 0);

        // A margin record is emitted only when its margin is zero or more, so a negative margin
        // leaves that record out; the value written is the margin in inches, in an 8-byte body.
        if (globalSetting.LeftMargin() >= 0)
        {
            writer.WriteInt16(38);
            writer.WriteInt16(8);
            writer.Write(globalSetting.LeftMarginInches());
        }

        if (globalSetting.RightMargin() >= 0)
        {
            writer.WriteInt16(39);
            writer.WriteInt16(8);
            writer.Write(globalSetting.RightMarginInches());
        }

        if (globalSetting.TopMargin() >= 0)
        {
            writer.WriteInt16(40);
            writer.WriteInt16(8);
            writer.Write(globalSetting.TopMarginInches());
        }

        if (globalSetting.BottomMargin() >= 0)
        {
            writer.WriteInt16(41);
            writer.WriteInt16(8);
            writer.Write(globalSetting.BottomMarginInches());
        }

        if (globalSetting.GetHeaderData() != null)
        {
            ContinueRecord headerData = new ContinueRecord();
            headerData.SetPayload(globalSetting.GetHeaderData());
            headerData.Serialize(writer);
        }

        ProtectionRecord2 setupRecord = new ProtectionRecord2();
        setupRecord.SetValue(globalSetting.GetSetupFlags());
        setupRecord.Serialize(writer);

        ExternalNameRecord externalName = new ExternalNameRecord();
        externalName.WriteExternalName(globalSetting);
        externalName.Serialize(writer);

        // Picture data can be an ArrayList of byte chunks written verbatim with no framing, or a
        // single byte array wrapped in a BitmapRecord2; any other type writes nothing.
        object picture = context.GetPictureData();
        if (picture != null)
        {
            if (picture is ArrayList)
            {
                foreach (byte[] chunk in (ArrayList)picture)
                {
                    writer.Write(chunk);
                }
            }
            else if (picture is byte[])
            {
                BitmapRecord2 bitmap = new BitmapRecord2();
                bitmap.LoadBitmap((byte[])picture);
                bitmap.Serialize(writer);
            }
        }

        // Named values are written only when a name table exists and at least one value is
        // present, with one ItemWriter2 per value in index order.
        if (context.GetNameTable() != null && context.GetNamedValues().Count > 0)
        {
            for (int t = 0; t < context.GetNamedValues().Count; t++)
            {
                NamedValue recordBoundSheetMd = context.GetNamedValues().GetItem(t);
                ItemWriter2 bkShitMdPublic = new ItemWriter2(recordBoundSheetMd);
                bkShitMdPublic.WriteTo(writer);
            }
        }

        // Under protection, a record with value 1 is emitted only for each part that is not
        // unlocked; an unlocked part produces no record.
        if (context.IsProtected())
        {
            if (!context.GetProtection().IsContentsUnlocked())
            {
                writer.WriteInt16(18);
                writer.WriteInt16(2);
                writer.WriteInt16(1);
            }

            if (!context.GetProtection().IsScenariosUnlocked())
            {
                writer.WriteInt16(221);
                writer.WriteInt16(2);
                writer.WriteInt16(1);
            }

            if (!context.GetProtection().IsObjectsUnlocked())
            {
                writer.WriteInt16(99);
                writer.WriteInt16(2);
                writer.WriteInt16(1);
            }

            // The hash is written only when it is nonzero, cast to 16 bits, in the byte order of
            // BitConverter.
            if (context.GetProtection().GetPasswordHash() != 0)
            {
                writer.WriteInt16(19);
                writer.WriteInt16(2);
                writer.Write(BitConverter.GetBytes((short)context.GetProtection().GetPasswordHash()));
            }
        }

        // The default column width goes out on exactly one of two paths: here, when there is no
        // slot summary, PatchIndexOffset also writes the CodeRecord; otherwise WriteSlotTable
        // writes it inside a SlotSummary.
        if (!workbookGlobals.HasSlotSummary())
        {
            PatchIndexOffset(writer, (uint)indexPosition);
        }

        WriteRanges(writer);

        WriteAutoFilter(writer);

        if (context.GetWindowRecord() != null)
        {
            context.GetWindowRecord().Serialize(writer);
        }
    }

    /// <summary>
    /// Emits the sheet's remaining records in a fixed order after the body; each block is skipped
    /// when its source is null or empty.
    /// </summary>
    internal void WriteRecords(BinaryStreamWriter writer)
    {
        if (context.GetDrawings() != null && context.GetDrawings().Count != 0)
        {
            GroupWriter Shape = new GroupWriter(workbook, context, context.GetDrawings(), writer);
            Shape.Write();
        }

        // Chart objects are read through the page setup and written as a single sheet-object
        // record only when the list is non-empty.
        if (context.GetWorksheet().GetPageSetup().GetChartObjects() != null && context.GetWorksheet().GetPageSetup().GetChartObjects().Count != 0)
        {
            FormulaRecord3 DrawingGroup = new FormulaRecord3();
            DrawingGroup.InitializeSheetObject(worksheet.GetPageSetup().GetChartObjects());
            DrawingGroup.WriteSheetObject(writer);
        }

        var cells = context.GetCells();
        if (context.GetCells().Count > 0)
        {
            foreach (Cell4 cell in cells)
            {
                // Only cells that have a slot are written. The row is cast to ushort and the
                // column to byte, so they must fit in 0 to 65535 and 0 to 255.
                if (cell.HasSlot())
                {
                    SlotRecord slot = new SlotRecord();
                    slot.Set((ushort)cell.GetRow(), (byte)cell.GetColumn(), cell.GetStyle().GetIndex(), cell.GetText(), cell.GetFlags());
                    slot.Serialize(writer);
                }
            }
        }

        if (context.chunks != null && context.chunks.Count != 0)
        {
            foreach (ChunkInfo spe in context.chunks)
            {
                spe.WriteTo(writer);
            }
        }

        EnumWriter table = new EnumWriter(SheetContext.Worksheet);
        table.Load(context);
        table.Serialize(writer);

        // The record count is written only when it differs from 100.
        if (context.GetRecordCount() != 100)
        {
            CountRecord excelObjects = new CountRecord(context.GetRecordCount());
            excelObjects.Serialize(writer);
        }

        // Style flags are written only in Worksheet mode.
        if (context.GetMode() == Mode.Worksheet)
        {
            CellStyleRecord styleFlags = new CellStyleRecord();
            styleFlags.WriteStyleFlags(context);
            styleFlags.Serialize(writer);
        }

        if (context.GetDefaultValue() != null)
        {
            ValueRecord recordBundleSheet = new ValueRecord();
            // The same default value goes through SetCustom or SetStandard depending on
            // IsCustomValue.
            if (context.IsCustomValue())
            {
                recordBundleSheet.SetCustom(context.GetDefaultValue());
            }
            else
            {
                recordBundleSheet.SetStandard(context.GetDefaultValue());
            }
            recordBundleSheet.Serialize(writer);
        }

        ResourceItem selections = context.GetSelections();
        if (selections != null && selections.Count > 0)
        {
            foreach (RangeSelection2 selection in selections)
            {
                KeyRecord selectionRecord = new KeyRecord();
                selectionRecord.Load(selection);
                selectionRecord.Serialize(writer);
            }
        }

        WriteSlotTable(writer);

        // Raw records are written with no framing, so each array must already hold a complete
        // record.
        if (context.GetRawRecords() != null)
        {
            ArrayList rawRecords = context.GetRawRecords();
            if (rawRecords.Count > 0)
            {
                foreach (byte[] data in rawRecords)
                {
                    writer.Write(data);
                }
            }
        }

        WriteBlocks(writer);

        WriteGroups(writer);

        WriteHyperlinks(writer);

        if (context.GetDataSources().Count != 0)
        {
            SpanRecord recordExList = new SpanRecord();

            // The span record and all cursor states are written only when the span loads; each
            // cursor state is then skipped on its own if its Load returns false.
            if (recordExList.Load(context.GetDataSources()))
            {
                recordExList.Serialize(writer);

                for (int i = 0; i < context.GetDataSources().Count; i++)
                {
                    CellDataSource cf = context.GetDataSources().GetItem(i);
                    CursorState recordCondFmt = new CursorState(context);
                    if (recordCondFmt.Load(cf))
                    {
                        recordCondFmt.Serialize(writer);
                    }
                }
            }
        }

        if (context.GetTrailingRecords() != null)
        {
            ArrayList trailingRecords = context.GetTrailingRecords();
            if (trailingRecords.Count > 0)
            {
                foreach (byte[] data in trailingRecords)
                {
                    writer.Write(data);
                }
            }
        }

        if (context.GetCodeName() != null)
        {
            NamePacket label = new NamePacket();
            label.WriteName(context.GetCodeName());
            label.Serialize(writer);
        }

        if (context.GetExtraRecords() != null)
        {
            foreach (byte[] data in context.GetExtraRecords())
            {
                writer.Write(data);
            }
        }

        if (context.GetFormulas() != null)
        {
            IndexList2 formulas = context.GetFormulas();
            if (formulas.Count > 0)
            {
                // A single terminator comes before the formula group. Then each formula writes a
                // pair carrying its index, followed by three ChartDataRecords for body, text and
                // cell text, in that order.
                TerminatorRecord Protection = new TerminatorRecord();
                Protection.Serialize(writer);

                for (int ctr = 0; ctr < formulas.Count; ctr++)
                {
                    CellFormula pSrc = formulas.GetItem(ctr);

                    PairWriter pair = new PairWriter();
                    pair.Set(ctr, pSrc);
                    pair.WriteTo(writer);

                    ChartDataRecord recordInitialCell = new ChartDataRecord();
                    recordInitialCell.WriteBody(pSrc);
                    recordInitialCell.Serialize(writer);

                    ChartDataRecord recordInitialPara = new ChartDataRecord();
                    recordInitialPara.WriteTextRecord(pSrc);
                    recordInitialPara.Serialize(writer);

                    ChartDataRecord recordInitialRowHeight = new ChartDataRecord();
                    recordInitialRowHeight.WriteCellText(pSrc);
                    recordInitialRowHeight.Serialize(writer);
                }
            }
        }

        if (context.GetSharingInfo() != null)
        {
            AndRecord fileSharing = new AndRecord();
            fileSharing.Load(context.GetSharingInfo());
            fileSharing.Serialize(writer);
        }

        if (context.itemLists != null && context.itemLists.Count > 0)
        {
            for (int pos = 0; pos < context.itemLists.Count; pos++)
            {
                ItemListRecord cont = new ItemListRecord();
                cont.WriteItems(context.itemLists.GetItem(pos));
                cont.Serialize(writer);
            }
        }

        if (context.GetColumnSets() != null)
        {
            ColumnSet columnSets = context.GetColumnSets();
            for (int ctr = 0; ctr < columnSets.Count; ctr++)
            {
                RangeGroup group = columnSets.GetGroup(ctr);
                DotRecord dot = new DotRecord();
                dot.Load(group);
                dot.Serialize(writer);
            }
        }

        // Color output needs non-default settings, and index 64 is written only when the kind is
        // Standard. For example, index 64 with a non-Standard kind writes nothing.
        if (!context.colorSettings.IsDefault())
        {
            int colorIndex = context.GetColorIndex();
            if (colorIndex != 64 || context.colorSettings.GetKind() == ColorKind.Standard)
            {
                ValueHeaderPacket plotArea = new ValueHeaderPacket(colorIndex, context.colorSettings);
                plotArea.Serialize(writer);
            }
        }
    }

    /// <summary>
    /// Column records are written as one NameWriter record, and only when the worksheet has at
    /// least one column.
    /// </summary>
    private void WriteColumns(BinaryStreamWriter writer)
    {
        ColumnCollection cfList = worksheet.GetColumns();
        if (cfList.Count > 0)
        {
            NameWriter cf = new NameWriter(SheetContext.Worksheet);
            cf.Load(cfList);
            cf.Serialize(writer);
        }
    }

    private void WriteColumnInfos(BinaryStreamWriter writer)
    {
        ColumnInfoCollection dvList = worksheet.GetColumnInfos();
        if (dvList.Count > 0)
        {
            KeyWriter dv = new KeyWriter(SheetContext.Worksheet);
            dv.SerializeEntries(dvList);
            dv.Serialize(writer);
        }
    }

    /// <summary>
    /// Seeks to indexPosition + 16, the last of the four header fields after the 4-byte record
    /// header, and stores the current position there as a 32-bit value. It then seeks back so that
    /// later writes append, and writes the default-width record.
    /// </summary>
    private void PatchIndexOffset(BinaryStreamWriter writer, uint indexPosition)
    {
        long back = writer.GetPosition();
        writer.Seek((long)(indexPosition + 16));
        writer.Write((uint)back);
        writer.Seek(back);

        CodeRecord table = new CodeRecord((ushort)worksheet.GetColumnFormat().GetDefaultWidth());
        table.Serialize(writer);
    }

    private void WriteRanges(BinaryStreamWriter writer)
    {
        // Each element must be a RangeEncodedPacket, because the foreach casts it.
        ArrayList hyperlinkList = worksheet.GetColumnFormat().GetRanges();
        foreach (RangeEncodedPacket link in hyperlinkList)
        {
            link.Serialize(writer);
        }
    }

    private void WriteChannel(BinaryStreamWriter writer)
    {
        // The channel packet is always serialized, but its command is filled only when the channel
        // value is zero or more.
        ChannelCommandPacket nameList = new ChannelCommandPacket();
        if (worksheet.GetChannelValue() >= 0)
        {
            nameList.WriteCommand(worksheet.GetChannelCode(), (ushort)worksheet.GetChannelValue());
        }
        nameList.Serialize(writer);
    }

    /// <summary>
    /// Reserves the index: type 523, a length of 16 + 4 * count, four zero header fields, then one
    /// zero field per offset. For a count of 3 the length is 28. The field at +8 later receives the
    /// row range, the field at +16 the position from PatchIndexOffset, and the offsets start at
    /// +20.
    /// </summary>
    private void WriteIndexPlaceholder(BinaryStreamWriter writer, int count)
    {
        writer.Write((short)523);
        writer.Write((short)(16 + 4 * count));
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        for (int ctr = 0; ctr < count; ctr++)
        {
            writer.Write(0);
        }
    }

    /// <summary>
    /// Saves the current position, fills the two reserved areas, then returns to the saved
    /// position.
    /// </summary>
    private void WriteIndexRecordInSection(SheetStreamWriter section, BinaryStreamWriter writer, long indexPosition, int dimensionPosition)
    {
        int posStartDrawingGroupRecord = (int)writer.GetPosition();

        // dimensionPosition minus 14 is the start of the reserved 14-byte body, which takes the
        // row range and then the record start and span, each cast to short.
        writer.Seek((long)(dimensionPosition - 14));

        writer.Write(section.rowStart);
        writer.Write(section.rowEnd);
        writer.Write((short)sheetWriter.recordStart);
        writer.Write((short)sheetWriter.recordSpan);
        // The same row range is repeated in the index record, at indexPosition + 8.
        writer.Seek(indexPosition + 8);

        writer.Write(section.rowStart);
        writer.Write(section.rowEnd);

        writer.Seek(indexPosition + 20);

        int count = section.offsets.GetCount();

        // Offsets are stored relative to the start of the body, so the absolute value adds
        // dimensionPosition. For example, 100 with a base of 2000 becomes 2100.
        for (int ctr = 0; ctr < count; ctr++)
        {
            writer.Write(section.offsets.GetOffset(ctr) + dimensionPosition);
        }
        writer.Seek((long)posStartDrawingGroupRecord);
    }

    /// <summary>
    /// Adds one byte per column-format entry, with its slot cast to byte; the table is written even
    /// when it has no entries.
    /// </summary>
    private void WriteSlotTable(BinaryStreamWriter writer)
    {
        SlotTable recordDim = new SlotTable();
        ColumnFormat indexName = worksheet.GetColumnFormat();
        int ctr;
        CellEntry index;

        ctr = 0;

        while (ctr < indexName.Count)
        {
            index = indexName.GetEntry(ctr);

            recordDim.Add((byte)index.GetSlot());

            ctr = ctr + 1;
        }

        recordDim.Serialize(writer);

        // The slot summary carries the default width and the workbook style count, on the path
        // where PatchIndexOffset did not write the width.
        if (worksheet.HasSlotSummary())
        {
            SlotSummary recordEntExU2 = new SlotSummary(worksheet.GetColumnFormat().GetDefaultWidth(), workbook.GetStyleCount());

            recordEntExU2.Serialize(writer);
        }
    }

    private void WriteBlocks(BinaryStreamWriter writer)
    {
        // Blocks are written in slices of at most 1024. A count of 2500 gives [0,1024),
        // [1024,2048) and [2048,2500), each slice starting at the previous j. A count of exactly
        // 1024 takes the single-record branch.
        if (worksheet.GetBlocks().Count <= 0)
        {
            return;
        }

        if (worksheet.GetBlocks().Count > 1024)
        {
            int i = 0;
            int j = 1024;
            while (i < worksheet.GetBlocks().Count)
            {
                BlockRecord recordFeatHeadrList = new BlockRecord(worksheet.GetBlocks(), i, j);
                recordFeatHeadrList.Serialize(writer);
                i = j;
                if (j + 1024 < worksheet.GetBlocks().Count)
                    j = j + 1024;
                else
                    j = worksheet.GetBlocks().Count;
            }
        }
        else
        {
            BlockRecord recordContinueList = new BlockRecord(worksheet.GetBlocks());
            recordContinueList.Serialize(writer);
        }
    }

    /// <summary>
    /// First splits any collection with more than 1026 ranges into parts appended to the
    /// collection, then writes every collection's cells, keeping some sources for a final pass.
    /// </summary>
    private void WriteGroups(BinaryStreamWriter writer)
    {
        if (context.groups == null)
        {
            return;
        }

        GroupCollection coll = context.groups;
        int totalCnt = coll.Count;
        if (totalCnt < 1)
        {
            return;
        }

        // With 2500 ranges, the original keeps the first 1026, one part keeps [1026,2052) and
        // another keeps [2052,2500).
        int maxRanges = 1026;
        // The loop bound was fixed before parts were appended, so new parts, each holding at most
        // 1026 ranges, are not visited here.
        for (int index = 0; index < totalCnt; index++)
        {
            CellCollection2 fs = coll.GetItem(index);
            int rangeCount = fs.RangeCount();
            if (rangeCount <= maxRanges)
            {
                continue;
            }

            int start = maxRanges;
            while (start < rangeCount)
            {
                int length = rangeCount - start;
                if (length > maxRanges)
                {
                    length = maxRanges;
                }

                CellCollection2 part = new CellCollection2(coll);
                part.CopyWithStyle(fs, (CopyOptions)null);
                // Ranges after this part's slice are removed only when more remain, so the last
                // part skips this step.
                if (start + length < rangeCount)
                {
                    part.ranges.RemoveRange(start + length, rangeCount - (start + length));
                }
                part.ranges.RemoveRange(0, start);
                coll.Add(part);
                start += length;
            }
            // The original is trimmed only after all parts have copied its full range list.
            fs.ranges.RemoveRange(maxRanges, rangeCount - maxRanges);
        }

        // The count is taken again so that the writing loop includes the appended parts.
        totalCnt = coll.Count;
        ArrayList parseBts = new ArrayList();

        for (int row = 0; row < totalCnt; row++)
        {
            CellCollection2 fs = coll.GetItem(row);
            int formulaCount = 0;
            int firstIndex = parseBts.Count;
            int cellCount = fs.CellCount();

            for (int cell = 0; cell < cellCount; cell++)
            {
                // formulaCount gives each source the number of formula sources before it in the
                // same collection.
                RecordSource2 source = new RecordSource2(row, fs.GetCell(cell), formulaCount);
                parseBts.Add(source);
                if (source.IsFormula())
                {
                    formulaCount++;
                }
            }

            if (formulaCount >= 1)
            {
                ColumnInfoRecord labelSST = new ColumnInfoRecord();
                labelSST.WriteRows(fs, formulaCount, row);
                labelSST.Serialize(writer);

                // removable stays true only if every cell is a formula and none is shared; in that
                // case the sources are dropped, and otherwise they are kept for the final pass.
                bool removable = true;
                for (int cell = 0; cell < cellCount; cell++)
                {
                    RecordSource2 source = (RecordSource2)parseBts[firstIndex + cell];
                    if (source.IsFormula())
                    {
                        RowSetWriter fontRun = new RowSetWriter();
                        fontRun.Load(source);
                        fontRun.Serialize(writer);
                        if (removable && source.IsShared())
                        {
                            removable = false;
                        }
                    }
                    else
                    {
                        removable = false;
                    }
                }

                if (removable)
                {
                    // Removes entries from the end down to firstIndex, which are exactly this
                    // collection's sources because they were appended last; going backward keeps
                    // the remaining indices valid.
                    for (int k = parseBts.Count - 1; k >= firstIndex; k--)
                    {
                        parseBts.RemoveAt(k);
                    }
                }
            }
            else
            {
                // A collection with no formulas writes a TailRecord and all of its cells here,
                // then drops its sources.
                TailRecord recordSet = new TailRecord();
                recordSet.Set(fs, fs.CellCount(), row);
                recordSet.Serialize(writer);

                for (int cell = 0; cell < cellCount; cell++)
                {
                    CellRecord6 cellRecord = new CellRecord6();
                    cellRecord.Load((RecordSource2)parseBts[firstIndex + cell]);
                    cellRecord.Serialize(writer);
                }

                for (int k = parseBts.Count - 1; k >= firstIndex; k--)
                {
                    parseBts.RemoveAt(k);
                }
            }
        }

        // What remains comes from collections that had formulas along with non-formula or shared
        // cells: formula sources go through WriteRecord, and every other source writes a version
        // header followed by its cell record.
        foreach (RecordSource2 source in parseBts)
        {
            RowWriter rowWriter = new RowWriter();
            if (source.IsFormula())
            {
                rowWriter.WriteRecord(source);
                rowWriter.Serialize(writer);
            }
            else
            {
                rowWriter.WriteVersion(source.version);
                rowWriter.Serialize(writer);
                CellRecord6 cellRecord = new CellRecord6();
                cellRecord.Load(source);
                cellRecord.Serialize(writer);
            }
        }
    }

    /// <summary>
    /// Packs hyperlink entries into 10000-byte buffers and writes each buffer when the next entry
    /// would fill it. Each entry has a 4-byte header: two type bytes and the first two bytes of its
    /// length.
    /// </summary>
    private void WriteHyperlinks(BinaryStreamWriter writer)
    {
        byte[] allBytes;
        int allBytesOffset;
        if (worksheet.GetHyperlinks().Count > 0)
        {
            allBytes = new byte[10000];
            allBytesOffset = 0;

            for (int i = 0; i < worksheet.GetHyperlinks().Count; ++i)
            {
                CellReference2 ct1 = worksheet.GetHyperlinks().GetItem(i);
                // Entries with a null or empty sheet name are skipped together with their
                // qualifier.
                if (ct1.SheetName() == null || ct1.SheetName() == "")
                {
                    continue;
                }

                DescriptorRecord cf = new DescriptorRecord(ct1.Position(), ct1.Address(), ct1.SheetName(), ct1);
                if (allBytesOffset < allBytes.Length)
                {
                    // When the entry would reach or pass the end of the buffer, the filled length
                    // is written out and a new zeroed buffer is started.
                    if (allBytesOffset + 4 + cf.GetData().Length >= allBytes.Length)
                    {
                        writer.Write(allBytes, allBytesOffset);
                        allBytes = new byte[10000];
                        allBytesOffset = 0;
                    }
                    allBytes[allBytesOffset] = 184;
                    allBytes[allBytesOffset + 1] = 0x1;
                    Array.Copy(BitConverter.GetBytes(cf.GetLength()), 0, allBytes, allBytesOffset + 2, 2);
                    Array.Copy(cf.GetData(), 0, allBytes, allBytesOffset + 4, cf.GetLength());
                    allBytesOffset += 4 + cf.GetLength();
                }

                if (ct1.Qualifier() != null && ct1.Qualifier() != "")
                {
                    TextEntry uCF = new TextEntry();
                    uCF.Set(ct1.Position(), ct1.Qualifier());
                    if (allBytesOffset + 4 + uCF.GetData().Length >= allBytes.Length)
                    {
                        writer.Write(allBytes, allBytesOffset);
                        allBytes = new byte[10000];
                        allBytesOffset = 0;
                    }
                    // Byte 0 of the qualifier header is not set and so stays zero, because the
                    // offset only moves forward within a zeroed buffer.
                    allBytes[allBytesOffset + 1] = 0x08;
                    Array.Copy(BitConverter.GetBytes(uCF.GetLength()), 0, allBytes, allBytesOffset + 2, 2);
                    Array.Copy(uCF.GetData(), 0, allBytes, allBytesOffset + 4, uCF.GetLength());
                    allBytesOffset += 4 + uCF.GetLength();
                }
            }
            // Writes any entries still buffered after the loop.
            if (allBytesOffset != 0)
            {
                writer.Write(allBytes, allBytesOffset);
            }
        }
    }

    /// <summary>
    /// Writes the filter records when at least one filter column exists: an optional marker, the
    /// column count, one record per condition, and then a selection record with one packet per
    /// entry.
    /// </summary>
    private void WriteAutoFilter(BinaryStreamWriter writer)
    {
        CellGroup cavList;
        CellElement lsupylistsplitRecord;
        ConnectRequestPacket currentSheetRecord;
        RangeSelection dataValidationList;
        CellRange5 currentFeatrure;
        DataWriter dataValidate;
        int i;
        FormulaRecord4 recordSharedFmla;

        if (context.GetFilterColumnCount() < 1)
        {
            return;
        }

        // The value 155 is written only when the filter is active.
        if (context.GetAutoFilter().IsFiltered())
        {
            writer.Write(155);
        }

        writer.WriteInt16(157);
        writer.WriteInt16(2);
        writer.Write((ushort)context.GetFilterColumnCount());

        if (context.GetAutoFilter().GetConditions() != null)
        {
            if (context.GetAutoFilter().GetConditions().Count > 0)
            {
                // Conditions are refreshed before they are read whenever needsRefresh is set.
                if (context.GetAutoFilter().needsRefresh)
                {
                    context.GetAutoFilter().Refresh();
                }

                cavList = context.GetAutoFilter().GetConditions();

                for (i = 0; i < cavList.Count; i++)
                {
                    lsupylistsplitRecord = cavList.GetElement(i);
                    // Null condition elements are skipped.
                    if (lsupylistsplitRecord != null)
                    {
                        recordSharedFmla = new FormulaRecord4();
                        recordSharedFmla.Load(lsupylistsplitRecord);
                        recordSharedFmla.Serialize(writer);
                    }
                }
            }
        }

        dataValidationList = context.GetAutoFilter().selection;
        // Without a selection that has entries, nothing after the conditions is written.
        if (dataValidationList == null || dataValidationList.Entries().Count <= 0)
        {
            return;
        }

        currentFeatrure = dataValidationList.Bounds();
        dataValidate = new DataWriter();

        dataValidate.Load(dataValidationList, currentFeatrure);
        dataValidate.Serialize(writer);

        foreach (CellValue5 item in dataValidationList.Entries())
        {
            currentSheetRecord = new ConnectRequestPacket();
            CellRange5 lastfieldsize = new CellRange5();

            // When the selection is locked, the entry's row value goes into both column fields and
            // the rows span the bounds; otherwise the columns span the bounds and both row fields
            // take the entry's row.
            if (dataValidationList.IsLocked())
            {
                lastfieldsize.firstColumn = item.Row();
                lastfieldsize.lastColumn = item.Row();
                lastfieldsize.firstRow = currentFeatrure.firstRow;
                lastfieldsize.lastRow = currentFeatrure.lastRow;
            }
            else
            {
                lastfieldsize.firstColumn = currentFeatrure.firstColumn;
                lastfieldsize.lastColumn = currentFeatrure.lastColumn;
                lastfieldsize.firstRow = item.Row();
                lastfieldsize.lastRow = item.Row();
            }
            currentSheetRecord.WriteConnectRequest(item, lastfieldsize);
            currentSheetRecord.Serialize(writer);
        }
    }
}
