/*
 * Maps BIFF record codes to prototype record objects and hands out clones of them, so a reader
 * gets a fresh typed record for each code it meets. A static constructor fills one shared
 * dictionary once. CreateRecord looks a code up there, falls back to the raw record stored under
 * key 0 for codes without an entry, and clones the result. The ReadRecord overloads peek or take a
 * code, create the record and let it fill itself from a BinaryReader, while ParseRecord reads code
 * and length from a DataProvider at an offset and lets the record parse its body. Several short
 * methods only forward to these under other names.
 */
using System;
using Parser = MellaRio.Core.Parser;

[CLSCompliant(false)]
internal class RecordFactory
{
    #region Fields

    /// <summary>
    /// Only the initial capacity handed to the dictionary; it is not a limit, and entries beyond it
    /// make the dictionary grow.
    /// </summary>
    const int RECORD_FACTORY_COUNT = 200;

    /// <summary>
    /// Record code to prototype instance. Callers never receive these objects directly, because
    /// CreateRecord clones whatever it finds. Key 0 holds the fallback used for codes that have no
    /// entry of their own.
    /// </summary>
    static System.Collections.Generic.Dictionary<int, Parser.Biff_Records.BiffRecordRaw> s_hashTable;

    #endregion

    #region Constructor

    /// <summary>
    /// Runs once, before the first use of any static member, so every lookup sees the filled table.
    /// </summary>
    static RecordFactory()
    {
        // Created with room for RECORD_FACTORY_COUNT entries to limit rehashing while the table is
        // filled.
        s_hashTable = new System.Collections.Generic.Dictionary<int, Parser.Biff_Records.BiffRecordRaw>(RECORD_FACTORY_COUNT);

        // Must follow the allocation above, since FillHashTable writes straight into s_hashTable.
        FillHashTable();
    }

    #endregion

    #region Methods
    /// <summary>
    /// Fills hash table with default values
    /// </summary>
    private static void FillHashTable()
    {
        // Indexer assignment adds or replaces, so when a key is set twice the later line decides
        // which prototype that code gets.
        s_hashTable[449] = new IntPairRecord();
        s_hashTable[448] = new PlaceholderRecord3();
        s_hashTable[29] = new SelectionRecord();
        s_hashTable[42] = new PrintHeadersRecord();
        s_hashTable[246] = new PivotNameRecord();
        s_hashTable[80] = new DataConsolidationRecord();
        s_hashTable[516] = new LabelRecord2();
        s_hashTable[10] = new EofRecord();
        s_hashTable[34] = new DateWindow1904Record();
        s_hashTable[4197] = new SiIndexRecord();
        s_hashTable[4099] = new SeriesRecord();
        s_hashTable[4121] = new ChartPieRecord2();
        s_hashTable[4130] = new ChartFormatLinkRecord();
        s_hashTable[4125] = new ChartAxisRecord();
        s_hashTable[4166] = new ChartAxesUsedRecord();
        s_hashTable[92] = new WriteAccessRecord();
        s_hashTable[54] = new TableRecord();
        s_hashTable[18] = new IAxisRecordWriter();
        s_hashTable[180] = new PivotFieldIdsRecord();
        s_hashTable[181] = new LineItemArrayRecord();
        s_hashTable[189] = new MulRkRecord();
        s_hashTable[236] = new MsoDrawingRecord2();
        // One class serves several codes here. Each code gets its own DoubleRecord instance with
        // SetRecordCode applied, so the prototypes under 38, 41, 39 and 40 differ only in their
        // record code.
        Parser.Biff_Records.BiffRecordRaw record = new DoubleRecord();
        record.SetRecordCode(38);
        s_hashTable[38] = record;
        record = new DoubleRecord();
        record.SetRecordCode(41);
        s_hashTable[41] = record;
        record = new DoubleRecord();
        record.SetRecordCode(39);
        s_hashTable[39] = record;
        record = new DoubleRecord();
        record.SetRecordCode(40);
        s_hashTable[40] = record;
        s_hashTable[434] = new ValueFlagsRecord();
        s_hashTable[549] = new DefaultRowHeightRecord();
        s_hashTable[1048] = new CustomPropertyRecord();
        s_hashTable[2129] = new WrapperRecord();
        s_hashTable[4165] = new ChartSeriesToGroupRecord();
        s_hashTable[4135] = new ChartObjectLinkRecord();
        s_hashTable[4198] = new ChartGelFrameRecord();
        s_hashTable[4098] = new ChartRecord2();
        s_hashTable[4191] = new ChartDataFormatRecord();
        s_hashTable[218] = new BookBoolRecord();
        s_hashTable[445] = new MacrosDisableRecord();
        s_hashTable[6] = new FormulaRecord();
        s_hashTable[47] = new Parser.Biff_Records.FilePassRecord();
        s_hashTable[4129] = new ChartAxisLineFormatRecord();
        s_hashTable[2057] = new BofRecord();
        s_hashTable[129] = new WsBoolRecord();
        s_hashTable[26] = new VerticalPageBreaksRecord();
        s_hashTable[443] = new PivotFieldDataTypeRecord();
        s_hashTable[205] = new StringRecord7();
        s_hashTable[28] = new NoteRecord();
        s_hashTable[432] = new ConditionalFormatRecord2();
        s_hashTable[4097] = new ChartUnitsRecord();
        s_hashTable[4170] = new ChartSerParentRecord();
        s_hashTable[4171] = new ChartTrendLineRecord();
        s_hashTable[4158] = new ChartRadarRecord();
        s_hashTable[4175] = new ChartPosRecord();
        s_hashTable[2155] = new DataLabelsRecord();
        s_hashTable[4108] = new ChartAttachedLabelRecord();
        s_hashTable[517] = new BoolErrRecord();
        s_hashTable[95] = new SaveRecalcRecord();
        s_hashTable[220] = new ParameterQueryRecord();
        s_hashTable[19] = new PasswordRecord();
        s_hashTable[93] = new Parser.Biff_Records.ObjRecord2();
        s_hashTable[440] = new HLinkRecord();
        s_hashTable[4193] = new ChartPieRecord();
        s_hashTable[4161] = new AxisParentRecord();
        s_hashTable[2135] = new ChartDisplayUnitsRecord();
        s_hashTable[433] = new ConditionalFormatRecord();
        s_hashTable[12] = new CalcCountRecord();
        s_hashTable[61] = new WindowOneRecord();
        s_hashTable[161] = new PrintSetupRecord();
        s_hashTable[523] = new IndexRecord();
        s_hashTable[2150] = new HeaderFooterImageRecord();
        s_hashTable[1054] = new FormatRecord2();
        s_hashTable[4164] = new ChartSheetPropsRecord();
        s_hashTable[4199] = new ChartCustomRecord();
        s_hashTable[89] = new ExternalCountRecord();
        s_hashTable[352] = new UseSelectionFsRecord();
        s_hashTable[214] = new StringItemsRecord();
        s_hashTable[222] = new OleSizeRecord();
        s_hashTable[437] = new ConnectionBinRecord();
        s_hashTable[66] = new CodePageRecord();
        s_hashTable[4132] = new ChartDefaultTextRecord();
        s_hashTable[4102] = new ChartDataFormatRecord2();
        s_hashTable[4122] = new ChartAreaRecord();
        s_hashTable[134] = new WriteProtectionRecord();
        s_hashTable[431] = new CalcRecord();
        s_hashTable[241] = new ViewExtendedInfoRecord();
        s_hashTable[227] = new PivotSourceTypeRecord();
        s_hashTable[202] = new PivotBooleanRecord();
        s_hashTable[290] = new CacheDataExRecord();
        s_hashTable[444] = new ExternSheetRecord2();
        s_hashTable[190] = new MulBlankRecord();
        s_hashTable[253] = new LabelSstRecord();
        s_hashTable[353] = new DsfRecord();
        s_hashTable[82] = new ConnectionNameRecord();
        s_hashTable[4133] = new ChartTextRecord();
        s_hashTable[4149] = new ChartPlotAreaRecord();
        s_hashTable[4103] = new ChartBorderRecord();
        s_hashTable[4117] = new ChartLegendRecord();
        s_hashTable[15] = new RefModeRecord();
        s_hashTable[14] = new UShortRecord();
        s_hashTable[178] = new PivotViewItemRecord();
        s_hashTable[177] = new PivotViewFieldsRecord();
        s_hashTable[248] = new NamePairRecord();
        s_hashTable[99] = new ObjectProtectRecord();
        s_hashTable[27] = new HPageBreakInfo();
        s_hashTable[141] = new HideObjRecord();
        s_hashTable[23] = new ExternSheetRecord();
        s_hashTable[4123] = new ChartScatterRecord();
        s_hashTable[4107] = new ChartPieFormatRecord();
        s_hashTable[4105] = new ChartMarkerFormat2();
        s_hashTable[2132] = new UnknownMarkerRecord();
        s_hashTable[4119] = new ChartBarRecord();
        s_hashTable[4106] = new AreaFormatRecord();
        s_hashTable[4177] = new ChartAIRecord();
        s_hashTable[64] = new BackupRecord();
        s_hashTable[25] = new WindowProtectRecord();
        s_hashTable[438] = new TextObjectRecord();
        s_hashTable[430] = new SupBookRecord();
        s_hashTable[240] = new PivotRuleRecord();
        s_hashTable[182] = new PageBreakRecord();
        s_hashTable[24] = new NameRecord();
        s_hashTable[211] = new HasBasicRecord();
        s_hashTable[91] = new FileSharingRecord();
        s_hashTable[215] = new DbCellRecord();
        s_hashTable[125] = new ColumnInfoRecord();
        s_hashTable[153] = new DxGColRecord();
        s_hashTable[4163] = new BiffLegendEntryRecord();
        // A second IntPairRecord instance, separate from the one under 449, so the two codes do
        // not share a prototype object.
        s_hashTable[2133] = new IntPairRecord();
        s_hashTable[233] = new BitmapRecord();
        s_hashTable[1212] = new SharedFormulaRecord2();
        s_hashTable[200] = new PivotIndexListRecord();
        s_hashTable[446] = new DataValidationRecord();
        s_hashTable[4174] = new ChartFormatIndexRecord();
        s_hashTable[4192] = new ChartFbiRecord();
        s_hashTable[4195] = new ChartDataTableRecord();
        s_hashTable[4147] = new DefaultBiffRecord();
        // The fallback prototype. CreateRecord uses it for any code missing from the table, after
        // writing the requested code into it. Removing this entry makes CreateRecord return null
        // for unregistered codes.
        s_hashTable[0] = new RawBiffRecord();
        s_hashTable[2146] = new SheetExtensionRecord();
        s_hashTable[520] = new RowRecord();
        s_hashTable[203] = new PivotErrorRecord();
        s_hashTable[197] = new DataItemRecord();
        s_hashTable[226] = new InterfaceEndRecord();
        s_hashTable[128] = new GutsRecord();
        s_hashTable[130] = new GridsetRecord();
        s_hashTable[155] = new PlaceholderRecord2();
        s_hashTable[140] = new PairRecord();
        s_hashTable[4109] = new ChartSeriesTextRecord();
        s_hashTable[133] = new BoundSheet2();
        s_hashTable[574] = new IWindowTwoRecord();
        s_hashTable[317] = new TabIdRecord();
        s_hashTable[77] = new PrinterSettingsRecord();
        s_hashTable[208] = new PivotConsolidationTableRecord();
        s_hashTable[201] = new DoubleRecord2();
        s_hashTable[206] = new PivotDateTimeRecord();
        s_hashTable[209] = new PivotPageItemRecord();
        s_hashTable[193] = new FlagPairRecord();
        // As with DoubleRecord, codes 20 and 21 each get their own HeaderFooterStringRecord
        // carrying its own code.
        record = new HeaderFooterStringRecord();
        record.SetRecordCode(20);
        s_hashTable[20] = record;
        record = new HeaderFooterStringRecord();
        record.SetRecordCode(21);
        s_hashTable[21] = record;
        s_hashTable[2204] = new HeaderFooterRecord();
        s_hashTable[156] = new FnGroupCountRecord();
        s_hashTable[255] = new ExtSstRecord();
        s_hashTable[4095] = new ExtSstInfoSubRecord();
        s_hashTable[22] = new ExternCountRecord();
        s_hashTable[224] = new ExtendedFormatRecord();
        s_hashTable[4148] = new EndRecord();
        s_hashTable[16] = new DeltaRecord();
        s_hashTable[85] = new DefaultColWidthRecord();
        // Replaces the DataConsolidationRecord stored under 80 earlier in this method, so lookups
        // for 80 clone a DconRecord.
        s_hashTable[80] = new DconRecord();
        s_hashTable[60] = new BinaryRecord();
        s_hashTable[442] = new CodeNameRecord();
        s_hashTable[4118] = new SeriesIndexRecord();
        s_hashTable[4196] = new PlotGrowthRecord();
        s_hashTable[4120] = new ChartLineGroupRecord();
        s_hashTable[513] = new ChartBlankRecord();
        s_hashTable[519] = new StringRecord3();
        s_hashTable[252] = new SstRecord();
        // Codes 131 and 132 share the PrintCenterRecord class, with one instance per code set
        // through SetRecordCode.
        record = new PrintCenterRecord();
        record.SetRecordCode(131);
        s_hashTable[131] = record;
        record = new PrintCenterRecord();
        record.SetRecordCode(132);
        s_hashTable[132] = record;
        s_hashTable[2048] = new QuickTipRecord();
        s_hashTable[43] = new PrintGridlinesRecord();
        s_hashTable[213] = new StreamIdRecord();
        s_hashTable[176] = new PivotViewDefinitionRecord();
        s_hashTable[251] = new PivotFormatRecord();
        s_hashTable[90] = new ExternalCellsRecord();
        s_hashTable[51] = new PrintedChartSizeRecord();
        s_hashTable[4126] = new ChartTickRecord();
        s_hashTable[4160] = new ChartRadarAreaRecord();
        s_hashTable[4146] = new ChartFrameRecord();
        s_hashTable[4134] = new ChartFontxRecord();
        s_hashTable[4116] = new ChartChartFormatRecord();
        s_hashTable[239] = new UnknownMarkerRecord();
        s_hashTable[96] = new TemplateRecord();
        s_hashTable[659] = new StyleRecord2();
        s_hashTable[638] = new RkRecord();
        s_hashTable[439] = new RefreshAllRecord();
        s_hashTable[2152] = new SharedFeatureRecord();
        s_hashTable[247] = new SelectionInfoRecord();
        s_hashTable[242] = new PivotFilterRecord();
        s_hashTable[207] = new PivotEmptyRecord();
        s_hashTable[210] = new PageIndexRecord();
        s_hashTable[515] = new NumberRecord();
        s_hashTable[351] = new LabelRangesRecord();
        s_hashTable[225] = new InterfaceHeaderRecord();
        s_hashTable[81] = new DconRefRecord();
        s_hashTable[4127] = new ChartValueRangeRecord();
        s_hashTable[4189] = new ChartSeriesFormat();
        s_hashTable[2134] = new ChartAxisOffsetRecord();
        s_hashTable[545] = new ArrayFormulaRecord();
        s_hashTable[160] = new ChartWrapperRecord();
        s_hashTable[221] = new ScenProtectRecord();
        s_hashTable[256] = new PivotViewFieldsExRecord();
        s_hashTable[199] = new PivotCacheFieldRecord();
        s_hashTable[249] = new ParsedExpressionRecord();
        s_hashTable[65] = new PaneRecord3();
        s_hashTable[146] = new PaletteRecord();
        // FONT: read as raw data, which the workbook reader hands to FontFormat.LoadFromBytes (XlsWorkbook.ReadRecords).
        record = new RawBiffRecord();
        // Because 49 is a key in the table, CreateRecord clones this prototype directly instead of
        // going through the key-0 fallback and its WriteCode call.
        record.SetRecordCode(49);
        s_hashTable[49] = record;
        s_hashTable[512] = new DimensionsRecord3();
        s_hashTable[4159] = new ChartSurfaceRecord();
        s_hashTable[4187] = new ErrorBarRecord();
        s_hashTable[4157] = new ChartDropBarRecord();
        s_hashTable[4124] = new ChartLineRecord();
        s_hashTable[13] = new CalcModeRecord();
        s_hashTable[158] = new AutoFilterRecord();
        s_hashTable[144] = new SortRecord();
        s_hashTable[2151] = new FeatureHeaderRecord();
        s_hashTable[259] = new PivotFormulaRecord();
        s_hashTable[198] = new CacheDataRecord();
        s_hashTable[229] = new MergeCellsRecord();
        s_hashTable[17] = new IterationRecord();
        s_hashTable[35] = new ExternNameRecord();
        s_hashTable[4168] = new ChartSeriesBaseReference();
        s_hashTable[4156] = new ChartPictureFormatRecord();
        s_hashTable[4128] = new ChartCategoryRangeRecord();
        s_hashTable[4194] = new ChartAxisExtRecord();
        s_hashTable[4176] = new ChartAlrunsRecord();
        s_hashTable[4154] = new Chart3DRecord();
        s_hashTable[157] = new AutoFilterInfoRecord();
        s_hashTable[127] = new ImageDataRecord();
        s_hashTable[2188] = new CompatibilityRecord();
    }
    /// <summary>
    /// Gets a copy of the BiffRecordRaw object from hashtable, or null if this type
    /// has not been found and unknown records are not allowed.
    /// </summary>
    /// <param name="recordType">Type of record (gets by PeekRecordId).</param>
    /// <returns>BiffRecordRaw object from hashtable or null.</returns>
    public static Parser.Biff_Records.BiffRecordRaw CreateRecord(Parser.Biff_Records.TBIFFRecord recordType)
    {
        // The enum value is used as the dictionary key, so only enum members whose numeric value
        // appears in FillHashTable avoid the fallback path.
        int id = (int)recordType;
        return CreateRecord(id);
    }
    /// <summary>
    /// Gets a copy of the BiffRecordRaw object from hashtable, or null if this type
    /// has not been found and unknown records are not allowed.
    /// </summary>
    /// <param name="recordType">Type of record (gets by PeekRecordId).</param>
    /// <returns>BiffRecordRaw object from hashtable or null.</returns>
    public static Parser.Biff_Records.BiffRecordRaw CreateRecord(int recordType)
    {
        // Set only when the code has its own entry. It is checked for ICloneable below before use.
        object clone = null;

        // Ends up as the object that is cloned. The fallback branch sets it directly; the found
        // branch sets it through the check after the lookup.
        ICloneable cloneable = null;

        #region Find record in the hash table
        // A hit takes the registered prototype as it stands. Its record code is not rewritten, so
        // it keeps the one set when the table was filled.
        if (s_hashTable.ContainsKey(recordType))
        {
            clone = s_hashTable[recordType];
        }
        else
        {                
            // Unregistered code: use the key-0 prototype. Without one, there is nothing to clone
            // and null is returned at once.
            if (s_hashTable.ContainsKey(0) )
            {
                // The cast requires key 0 to hold a RawBiffRecord. Any other type there throws
                // InvalidCastException.
                RawBiffRecord unknown = (RawBiffRecord)s_hashTable[0];
                // Writes the requested code into the shared prototype itself, so the stored object
                // keeps whichever unknown code was asked for last. For example, asking for 9999
                // leaves 9999 in the key-0 prototype until the next unknown code.
                unknown.WriteCode(recordType);
                cloneable = unknown;
            }
            else
                return null;
        }
        #endregion

        #region Clone record
        // A registered entry that does not implement ICloneable leaves cloneable null, and the
        // method then returns null.
        if ( clone != null &&  clone is ICloneable )
            cloneable = ( clone as ICloneable );

        if (cloneable == null)
            return null;

        // If the clone is not a BiffRecordRaw, "as" gives null rather than throwing.
        return cloneable.Clone() as Parser.Biff_Records.BiffRecordRaw; 
        #endregion
    }
    /// <summary>
    /// Reads a raw record from the stream.
    /// </summary>
    /// <param name="stream">Stream to read the record from.</param>
    public static Parser.Biff_Records.BiffRecordRaw ReadRawRecord(System.IO.Stream stream)
    {
        int recordType;

        // Goes straight to RawBiffRecord and never consults the table. The code read from the
        // stream lands in recordType and is discarded.
        return new RawBiffRecord(stream, out recordType);
    }
    /// <summary>
    /// Reads a raw record from the binary reader.
    /// </summary>
    /// <param name="stream">Binary reader to get record.</param>
    public static Parser.Biff_Records.BiffRecordRaw ReadRawRecord(System.IO.BinaryReader  stream)
    {
        int recordType;
        // Same as the Stream overload: always a RawBiffRecord, with the out code dropped.
        return new RawBiffRecord( stream, out recordType);
    }
    /// <summary>
    /// Parses record in buffer and creates an object that implements IBiffRecord based on record type
    /// </summary>
    /// <param name="recordType">Type of record (gets by PeekRecordId).</param>
    /// <param name="reader">Binary reader to get record.</param>
    public static Parser.Biff_Records.BiffRecordRaw ReadRecord(int recordType, System.IO.BinaryReader reader, Parser.Biff_Records.DataProvider provider,
                                               MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, byte[] byteArray)
    {
        Parser.Biff_Records.BiffRecordRaw record = null;
        // The null check comes before the lookup, so a null reader throws even for codes that
        // would map to nothing.
        if (reader != null)
        {
            // A null result from CreateRecord is passed on to the caller unfilled, so callers must
            // check for null.
            record = CreateRecord(recordType);
            if (record != null)
                record.FillRecord(reader, provider, decryptor, byteArray);
        }
        else
        {
            throw new ArgumentNullException("reader");
        }
        
        return record;
    }
    /// <summary>
    /// Parses record in buffer and creates an object that implements IBiffRecord based on record type
    /// </summary>
    /// <param name="recordType">Type of record (gets by PeekRecordId).</param>
    /// <param name="reader">Binary reader to get record.</param>
    public static Parser.Biff_Records.BiffRecordRaw ReadRecord(Parser.Biff_Records.TBIFFRecord recordType, System.IO.BinaryReader reader, byte[] byteArray)
    {
        // The enum is converted to its numeric code and handled exactly as the int overload.
        return ReadRecord((int)recordType, reader, byteArray);
    }
    /// <summary>
    /// Parses record in buffer and creates an object that implements IBiffRecord based on record type
    /// </summary>
    /// <param name="recordType">Type of record (gets by PeekRecordId).</param>
    /// <param name="reader">Binary reader to get record.</param>
    public static Parser.Biff_Records.BiffRecordRaw ReadRecord(int recordType, System.IO.BinaryReader reader, byte[] byteArray)
    {
        Parser.Biff_Records.BiffRecordRaw record = null;
        if (reader != null)
        {
            record = CreateRecord(recordType);
            // Passes null for both provider and decryptor, so records filled this way get neither.
            if (record != null)
                record.FillRecord(reader, null, null, byteArray);
        }
        else
        {
            throw new ArgumentNullException("reader");
        }
        return record;
    }
    /// <summary>
    /// Parses record in buffer and creates an object that implements IBiffRecord based on record type
    /// </summary>
    /// <param name="reader">Binary reader to get record.</param>
    public static Parser.Biff_Records.BiffRecordRaw ReadRecord(System.IO.BinaryReader reader, Parser.Biff_Records.DataProvider provider, byte[] byteArray)
    {
        // PeekRecordId restores the reader position, so FillRecord still starts at the code. It
        // throws when the peeked code is 0, so a zero code never reaches CreateRecord through this
        // path.
        int iRecordType = RecordFactory.PeekRecordId(reader);
        // Passes null as the decryptor, which makes this overload the unencrypted form of the one
        // below.
        return ReadRecord(iRecordType, reader, provider, null, byteArray);
    }
    /// <summary>
    /// Parses record in buffer and creates an object that implements IBiffRecord based on record type
    /// </summary>
    /// <param name="reader">Binary reader to get record.</param>
    public static Parser.Biff_Records.BiffRecordRaw ReadRecord(System.IO.BinaryReader reader,
                                               Parser.Biff_Records.DataProvider provider, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, byte[] byteArray)
    {
        // The peek neither moves the reader nor accepts code 0, as in the overload above.
        int iRecordType = RecordFactory.PeekRecordId(reader);
        return ReadRecord(iRecordType, reader, provider, decryptor, byteArray);
    }


    /// <summary>
    /// Parses record in buffer and creates an object that implements IBiffRecord based on record type
    /// </summary>
    /// <param name="provider">Data provider to use with IFileDataStorage implementations</param>
    /// <param name="offset">Offset to read information from buffer</param>
    /// <param name="version">Excel version to parse the record for</param>
    public static Parser.Biff_Records.BiffRecordRaw ParseRecord(Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        if (provider == null)
            throw new ArgumentNullException("provider");

        // Layout at offset: a 16-bit code, then a 16-bit length, then the body. For example, with
        // offset 100 the code is read at 100, the length at 102, and the body parsed from 104.
        int recordType = provider.ReadInt16(offset);
        offset += 2;
        Parser.Biff_Records.BiffRecordRaw record = CreateRecord(recordType);
        // Read after the offset has moved past the code, so it is the second 16-bit field.
        int iRecordLength = provider.ReadInt16(offset);
        // The length is set before ParseStructure runs, so the record already knows its size while
        // parsing.
        record.Length = iRecordLength;
        offset += 2;
        // offset now points just past the four header bytes, at the record body of iRecordLength
        // bytes.
        record.ParseStructure(provider, offset, iRecordLength, version);
        return record;
    }

    // The same under the names the record buffer (aqur) and the format and picture-fill code (GetRecord) give them.
    public static Parser.Biff_Records.BiffRecordRaw aqur(Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        // Same arguments and result as ParseRecord.
        return ParseRecord(provider, offset, version);
    }

    public static Parser.Biff_Records.BiffRecordRaw GetRecord(Parser.Biff_Records.TBIFFRecord recordType)
    {
        // Same as CreateRecord(TBIFFRecord), including the key-0 fallback and a null result when
        // no prototype is found.
        return CreateRecord(recordType);
    }

    // The names the record readers and the sheet/name writers give CreateRecord, ReadRecord and PeekRecordId.
    public static Parser.Biff_Records.BiffRecordRaw ltt(Parser.Biff_Records.TBIFFRecord recordType)
    {
        // Creates the record only; nothing is read from any stream.
        return CreateRecord(recordType);
    }

    public static Parser.Biff_Records.BiffRecordRaw ltt(System.IO.BinaryReader reader, Parser.Biff_Records.DataProvider provider, byte[] byteArray)
    {
        // Peeks the code from the reader, then fills the record without a decryptor.
        return ReadRecord(reader, provider, byteArray);
    }

    public static Parser.Biff_Records.BiffRecordRaw ltt(System.IO.BinaryReader reader, Parser.Biff_Records.DataProvider provider,
                                               MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, byte[] byteArray)
    {
        // Peeks the code from the reader, then fills the record with the given decryptor.
        return ReadRecord(reader, provider, decryptor, byteArray);
    }

    public static int ltt(System.IO.BinaryReader reader)
    {
        // Returns the next record code without moving the reader.
        return PeekRecordId(reader);
    }

    // The record buffers call both forms under each of the three names.
    public static Parser.Biff_Records.BiffRecordRaw aqur(Parser.Biff_Records.TBIFFRecord recordType)
    {
        return CreateRecord(recordType);
    }

    public static Parser.Biff_Records.BiffRecordRaw aqur(int recordType)
    {
        // Takes the numeric code directly, so any int, registered or not, goes through the same
        // lookup and fallback.
        return CreateRecord(recordType);
    }

    public static Parser.Biff_Records.BiffRecordRaw GetRecord(Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        return ParseRecord(provider, offset, version);
    }

    public static Parser.Biff_Records.BiffRecordRaw CreateRecord(Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        // An overload of CreateRecord that parses from a DataProvider rather than only creating;
        // it behaves exactly like ParseRecord.
        return ParseRecord(provider, offset, version);
    }


    #endregion

    #region Methods
    public static int PeekRecordId( System.IO.BinaryReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        System.IO.Stream strem = reader.BaseStream;
        // The position is saved so the peek can be undone after ReadInt16 advances the stream by
        // two bytes.
        long pos = strem.Position;
        // BinaryReader reads little-endian, and ReadInt16 is signed, so codes at or above 0x8000
        // come back negative.
        int result = reader.ReadInt16();
        // Restoring the position lets the following FillRecord read the record from its first
        // byte, including the code.
        strem.Position = pos;
        // A zero code is rejected here, although CreateRecord itself would accept 0 and clone the
        // key-0 prototype.
        if (result == 0)
            throw new ApplicationException("Can't be null.");
        return result;
    }
    public static int PeekRecordId( System.IO.Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        // A stream that cannot both seek and read is rejected before any byte is consumed.
        if(!stream.CanSeek || !stream.CanRead)
            throw new ApplicationException("Can't be null.");
        // Builds the code little-endian from two bytes. For bytes 0x09 then 0x08 this gives 9 + (8
        // << 8) = 2057. At end of stream ReadByte returns -1, which masks to 255. Unlike the
        // reader overload, the two bytes stay consumed and the position is not restored.
        int recordType = (stream.ReadByte() & 0xFF) + ((stream.ReadByte() & 0xFF) << 8);
        // Both bytes zero give 0, which throws here, as in the reader overload.
        if (recordType == 0)
            throw new ApplicationException("Can't be null.");

        // Unregistered codes give 0 instead of an exception. For example, 2057 is in the table and
        // is returned, while a code with no entry yields 0.
        if (s_hashTable.ContainsKey(recordType))
           return recordType;
        else
            return 0;
    }
    #endregion
}
