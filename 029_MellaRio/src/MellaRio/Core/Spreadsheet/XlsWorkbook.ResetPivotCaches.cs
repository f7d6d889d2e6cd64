/*
 * Workbook-level settings and factories that lazily create their backing records and collections
 * on first read: the password and protection records, the formula helper, the pivot cache
 * collection and a heap handle. The Version setter is the main path. It switches row, column, XF
 * and indent limits between the 97–2003 format and the newer formats, clears pivot caches when
 * moving between them, and pushes the new version to each worksheet and to the defined names. The
 * pivot cache field is shared by both PivotCaches getters and ResetPivotCaches. Extended formats
 * are built either from scratch with the next free index or by copying an existing format and then
 * added or attached to the format collection.
 */
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.IO;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Collections;
using MellaRio;
using System.Drawing;
using System.Linq;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core;
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {

        #region MSProperties

        /// <summary>
        /// Lazily created: the first read builds the record through RecordFactory and caches it.
        /// Assigning null makes the next read build a fresh one.
        /// </summary>
        internal ExternSheetRecord2 PasswordRev4
        {
            get
            {
                if (externSheetRecord == null)
                {
                    externSheetRecord = (ExternSheetRecord2)RecordFactory.CreateRecord(TBIFFRecord.PasswordRev4);
                }

                return externSheetRecord;
            }
            set
            {
                externSheetRecord = value;
            }
        }

        /// <summary>
        /// Same lazy pattern as PasswordRev4: created on first read and recreated after a null
        /// assignment.
        /// </summary>
        internal CalcRecord ProtectionRev4
        {
            get
            {
                if (calcRecord == null)
                {
                    calcRecord = (CalcRecord)RecordFactory.CreateRecord(TBIFFRecord.ProtectionRev4);
                }

                return calcRecord;
            }
            set
            {
                calcRecord = value;
            }
        }

        /// <summary>
        /// Gets or sets the current object id.
        /// </summary>
        /// <value>The current object id.</value>
        public int CurrentObjectId
        {
            get
            {
                return baom;
            }
            // Zero and negative values are silently ignored, so the stored id stays positive once
            // it has been set to a positive value.
            set
            {
                if (value > 0) baom = value;
            }
        }


        /// <summary>
        /// Gets or sets the current shape id.
        /// </summary>
        /// <value>The current shape id.</value>
        public int CurrentShapeId
        {
            get
            {
                return baon;
            }
            // Zero is accepted; only negative values throw.
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("The value of property CurrentShapeId should not be negative");
                baon = value;
            }
        }


        /// <summary>
        /// Gets or sets the current header id.
        /// </summary>
        /// <value>The current header id.</value>
        public int CurrentHeaderId
        {
            get
            {
                return baoo;
            }
            // Zero is accepted; only negative values throw.
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("The value of property CurrentShapeId should not be negative");
                baoo = value;
            }
        }

        internal List<ExtendedFormatRecord> InnerExtFormatRecords
        {
            get
            {
                return mExtendedFormats;
            }
        }


        /// <summary>
        /// Gets the workbook objects.
        /// </summary>
        /// <value>The objects.</value>
        protected internal Collections.XlsWorkbookObjectsCollection Objects
        {
            get
            {
                return objects;
            }
            internal set
            {
                objects = value;
            }
        }


        /// <summary>
        /// Gets the styles of the workbook.
        /// </summary>
        /// <value>The workbook styles.</value>
        internal XlsStylesCollection InnerStyles
        {
            get
            {
                return mStyles;
            }
        }


        /// <summary>
        /// Gets the worksheets of the workbook.
        /// </summary>
        /// <value>The worksheets of the workbook.</value>
        protected internal MellaRio.Collections.WorksheetsCollection InnerWorksheets
        {
            get
            {
                return mWorksheets;
            }
        }


        /// <summary>
        /// Gets the charts of the workbook.
        /// </summary>
        /// <value>The charts of the workbook.</value>
        protected internal XlsChartsCollection InnerCharts
        {
            get
            {
                return charts;
            }
        }

        public Collections.XlsExternBookCollection ExternWorkbooks
        {
            get
            {
                return mExtBooks;
            }
        }

        internal BuiltInStylesSettings InnerCalculation
        {
            get
            {
                return fCalcProp;
            }
        }

        public System.Drawing.Graphics InnerGraphics
        {
            get { return mGraphics; }
        }
        /// <summary>
        /// Built once on first access with invariant number formatting and the ',' and ';'
        /// characters, then reused for every later formula operation on this workbook.
        /// </summary>
        public FormulaUtil FormulaUtil
        {
            get
            {
                if (formulaUtil == null)
                {
                    formulaUtil = new FormulaUtil(ReservedHandle, this, System.Globalization.NumberFormatInfo.InvariantInfo, ',', ';');
                }
                return formulaUtil;
            }
        }

        internal XlsWorksheetCollection InnerWorksheetGroup
        {
            get
            {
                return mWorkBookGroup;
            }
        }

        internal bool? IsStartsOrEndsWith
        {
            get { return isStartsOrEndsWith; }
            set { isStartsOrEndsWith = value; }
        }

        public bool HasDuplicatedNames
        {
            get
            {
                return bapb;
            }
            set
            {
                bapb = value;
            }
        }

        public XlsWorkbookShapeData ShapesData
        {
            get
            {
                return mShapeData;
            }
        }
        public XlsWorkbookShapeData HeaderFooterData
        {
            get
            {
                return mSecondaryShapeData;
            }
        }

        #endregion

        internal ExternSheetRecord ExternSheet
        {
            get
            {
                return externSheet;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [internal saved].
        /// </summary>
        /// <value><c>true</c> if [internal saved]; otherwise, <c>false</c>.</value>
        protected internal bool InternalSaved
        {
            get
            {
                return savedFlag;
            }
            set
            {
                savedFlag = value;
            }
        }




        /// <summary>
        /// Gets or sets the size of the first char.
        /// </summary>
        /// <value>The size of the first char.</value>
        public int FirstCharSize
        {
            get
            {
                return mFirstCharSize;
            }
            set
            {
                mFirstCharSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the size of the second char.
        /// </summary>
        /// <value>The size of the second char.</value>
        public int SecondCharSize
        {
            get
            {
                return mSecondCharSize;
            }
            set
            {
                mSecondCharSize = value;
            }
        }

        internal bool IsConverted
        {
            get { return isConverted; }
        }

        /// <summary>
        /// Gets or sets the excel version.
        /// </summary>
        /// <value>The excel version.</value>
        public ExcelVersion Version
        {
            get
            {
                return sourceExcelVersion;
            }
            set
            {
                // Set only on a 97–2003 to newer-format switch, so that every worksheet's pivot
                // tables are cleared in the loop below.
                bool flag = false;
                ExcelVersion oldVersion = sourceExcelVersion;
                bool isNewFormat = value == ExcelVersion.Version2007 || value == ExcelVersion.Version2010
                    || value == ExcelVersion.Version2013 || value == ExcelVersion.Version2016;
                bool wasNewFormat = oldVersion == ExcelVersion.Version2007 || oldVersion == ExcelVersion.Version2010
                    || oldVersion == ExcelVersion.Version2013 || oldVersion == ExcelVersion.Version2016;

                // The first Version assignment only arms needsRecalculation. isConverted is set on
                // a later assignment that goes from 97–2003 to a newer format.
                if (!needsRecalculation)
                {
                    needsRecalculation = true;
                }
                else if (oldVersion == ExcelVersion.Version97to2003 && isNewFormat)
                {
                    isConverted = true;
                }

                // Moving between two newer formats (for example 2007 to 2016) only records the
                // value. Limits, macros, sheets and names are left as they are.
                if (wasNewFormat && isNewFormat)
                {
                    sourceExcelVersion = value;
                    return;
                }

                // Assigning the current version, such as 97–2003 again, changes nothing beyond the
                // flags above.
                if (!(oldVersion == value))
                {
                    sourceExcelVersion = value;
                    // Any real format change drops the macro flag.
                    mHasMacros = false;
                    switch (value)
                    {
                        // Going down to 97–2003 shrinks the grid to 65536 rows by 256 columns and
                        // shifts XF indexes to fit, ending with a 4095 cap. Styles are then
                        // reindexed against the new XF set, and pivot caches are cleared without
                        // clearing the sheets' pivot tables.
                        case ExcelVersion.Version97to2003:
                            fMaxRowCount = 65536;
                            fMaxColCount = 256;
                            mExtFormats.ShiftXfIndexes(4075);
                            fMaxXFCount = 4075;
                            mExtFormats.ShiftXfIndexes(4095);
                            fMaxXFCount = 4095;
                            fMaxIndent = 15;
                            ReindexStyles();
                            ResetPivotCaches();
                            break;
                        case ExcelVersion.Version2007:
                        case ExcelVersion.Version2010:
                        case ExcelVersion.Version2013:
                        case ExcelVersion.Version2016:
                            // For example, 97–2003 to 2010 gives 1048576 rows, 16384 columns,
                            // 64000 XFs and an indent limit of 250. It also clears the caches and
                            // sets flag so each sheet's pivot tables go too. A change that does
                            // not start from 97–2003 keeps them.
                            fMaxRowCount = 1048576;
                            fMaxColCount = 16384;
                            mExtFormats.ShiftXfIndexes(64000);
                            fMaxXFCount = 64000;
                            fMaxIndent = 250;
                            if (oldVersion == ExcelVersion.Version97to2003)
                            {
                                ResetPivotCaches();
                                flag = true;
                            }
                            break;
                    }
                    // Every worksheet gets the new version after the workbook limits are set, so
                    // sheets see the updated limits.
                    int wsCount = mWorksheets.Count;
                    for(int i = 0; i < wsCount; i++)
                    {
                        XlsWorksheet sheet = mWorksheets[i];
                        var pivotcols = sheet.PivotTables;
                        if (flag)
                        {
                            pivotcols.ClearTables();
                        }
                        sheet.Version = value;
                    }
                    // String cleanup in mDictionary runs only when the target is 97–2003.
                    if (value == ExcelVersion.Version97to2003)
                    {
                        mDictionary.RemoveUnnecessaryStrings();
                    }
                    // Names are converted last and skipped when the names collection is null.
                    var names = InnerNamesColection;
                    if (names != null)
                    {
                        names.ConvertFullRowColumnNames(value);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the shared cache collection in place instead of discarding it. When none was ever
        /// created, it does nothing rather than creating one.
        /// </summary>
        private void ResetPivotCaches()
        {
            if (pivotCaches != null)
            {
                pivotCaches.Clear();
            }
        }


        // The cell format of cells without one of their own (15 in the file format's default XF table).
        private int defaultXfIndex = 15;

        /// <summary>
        /// Gets or sets the default XF index.
        /// </summary>
        /// <value>The default XF index.</value>
        public int DefaultXFIndex
        {
            get
            {
                return defaultXfIndex;
            }
            // Negative values throw. No upper bound against the XF count is checked here.
            set
            {
                int value2 = 0;
                if (value < 0)
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", value2));
                defaultXfIndex = value;
            }
        }




        /// <summary>
        /// Gets the inner palette.
        /// </summary>
        /// <value>The inner palette.</value>
        public List<System.Drawing.Color> InnerPalette
        {
            get
            {
                return palette;
            }
        }

        /// <summary>
        /// Created on the first read and cached. Because IntPtr.Zero marks "not created", a
        /// creation that returns zero is retried on the next read.
        /// </summary>
        public IntPtr HeapHandle
        {
            get
            {
                if (heapHandle == IntPtr.Zero)
                {
                    heapHandle = Heap.HeapCreate(0, 131072, 0);
                }
                return heapHandle;
            }
        }
        /// <summary>
        /// Shares the pivotCaches field with the explicit IWorkbook implementation below, so both
        /// return the same lazily created instance.
        /// </summary>
        internal Collections.XlsPivotCachesCollection PivotCaches
        {
            get
            {
                if (pivotCaches == null)
                {
                    pivotCaches = new Collections.XlsPivotCachesCollection((ExcelObjectFactory)AppImplementation, this);
                }
                return pivotCaches;
            }
        }
        Collections.XlsPivotCachesCollection IWorkbook.PivotCaches
        {
            get
            {
                if (pivotCaches == null)
                {
                    pivotCaches = new Collections.XlsPivotCachesCollection((ExcelObjectFactory)AppImplementation, this);
                }
                return pivotCaches;
            }
        }

        internal System.IO.Stream ControlsStream
        {
            get { return bapy; }
            set { bapy = value; }
        }

        internal System.IO.Stream CustomTableStylesStream
        {
            get { return customTableStylesStream; }
            set { customTableStylesStream = value; }
        }

        internal int MaxTableIndex
        {
            get { return maxTableIndex; }
            set { maxTableIndex = value; }
        }

        internal bool IsCreated
        {
            get { return isCreated; }
        }

        public bool IsLoaded
        {
            get { return isCompressed; }
        }

        internal Dictionary<string, XlsFont> MajorFonts
        {
            get { return fontsByName; }
            set { fontsByName = value; }
        }

        internal Dictionary<string, XlsFont> MinorFonts
        {
            get { return fontsByKey; }
            set { fontsByKey = value; }
        }

        /// <summary>
        /// Reads false when no compatibility record exists. Otherwise it reads true when the
        /// record's extra flags are non-zero.
        /// </summary>
        internal bool CheckCompabilityVersion
        {
            get
            {
                if (compatibility == null)
                {
                    return false;
                }
                else
                {
                    return compatibility.ExtraFlags() != 0 ? true : false;
                }
            }
            // Creates the compatibility record if needed, then stores 0 for true and 1 for false.
            set
            {
                if (compatibility == null)
                    compatibility = new CompatibilityRecord();
                compatibility.SetExtraFlags(value ? 0u : 1u);
            }
        }

        /// <summary>
        /// 是否存在单引号
        /// </summary>
        internal bool HasApostrophe
        {
            get { return hasApostrophe; }
            set { hasApostrophe = value; }
        }

        internal Dictionary<string, Core.Spreadsheet.PivotTables.PivotTableStyle> CustomTableStyles
        {
            get { return customTableStyles; }
        }
        internal string DefaultTableStyleName
        {
            get { return defaultTableStyleName; }
            set { defaultTableStyleName = value; }
        }
        internal string DefaultPivotStyleName
        {
            get { return bara; }
            set { bara = value; }
        }
        internal bool IsEqualColor { get { return hasPivotCache; } }


        internal List<CellStyle6> DxfCollection
        {
            get { return barb; }
            set { barb = value; }
        }

        /// <summary>
        /// Indexes themeColors directly with no range check, so an out-of-range index fails in the
        /// indexer itself.
        /// </summary>
        internal System.Drawing.Color GetPaletteColor2(int index)
        {
            return themeColors[index];
        }

        /// <summary>
        /// 图纸集合
        /// </summary>
        public List<ChartSheet> Chartsheets
        {
            get { return chartSheets; }
            set { chartSheets = value; }
        }
        #region Methods

        /// <summary>
        /// The new format takes the current collection count as its index, so it is numbered as the
        /// next entry. The initializing flag is set before the format goes into the collection and
        /// cleared after. With bForceAdd it is added as a new entry; otherwise it is attached, and
        /// AttachItem's return value is discarded here.
        /// </summary>
        protected internal IExtendedFormat CreateExtFormat(bool bForceAdd)
        {
            ExtendedFormat2 result;
            result = new ExtendedFormat2(ReservedHandle, this);
            result.SetExtendedIndex((ushort)mExtFormats.Count);
            result.SetInitializing(true);
            if (bForceAdd)
            {
                mExtFormats.AddEntry(result);
            }
            else
            {
                mExtFormats.AttachItem(result);
            }
            result.SetInitializing(false);
            return result;
        }

        /// <summary>
        /// Builds an independent copy of baseFormat through the IExtendedFormat overload of
        /// CopyExtFormat, then adds or attaches it. A null base throws ArgumentNullException.
        /// </summary>
        protected internal IExtendedFormat CreateExtFormat(IExtendedFormat baseFormat, bool bForceAdd)
        {
            ExtendedFormat2 result;
            int value2 = 8;
            if (baseFormat == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", value2));
            result = CopyExtFormat(baseFormat);
            if (bForceAdd)
            {
                mExtFormats.AddEntry(result);
            }
            else
            {
                // When attaching, the caller receives whatever AttachItem returns rather than the
                // local copy.
                result = mExtFormats.AttachItem(result);
            }
            return result;
        }

        /// <summary>
        /// Accepts an ExtendedFormat2, or an AddtionalFormatWrapper, which is unwrapped to its
        /// inner ExtendedFormat2. Any other implementation throws ArgumentException and null throws
        /// ArgumentNullException. The format record is cloned so the copy does not share its record
        /// with the source.
        /// </summary>
        internal ExtendedFormat2 CopyExtFormat(IExtendedFormat format)
        {
            ExtendedFormat2 wrapped;
            ExtendedFormatRecord innerFormatRecord;
            int value2 = 0;
            if (format == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", value2));
            }
            if (format is ExtendedFormat2)
            {
                wrapped = (ExtendedFormat2)format;
                innerFormatRecord = (ExtendedFormatRecord)wrapped.GetFormatRecord().Clone();
            }
            else if (format is AddtionalFormatWrapper)
            {
                wrapped = ((AddtionalFormatWrapper)format).Wrapped;
                innerFormatRecord = (ExtendedFormatRecord)wrapped.GetFormatRecord().Clone();
            }
            else
            {
                throw new ArgumentException(RecordTableEnumerator.b("", value2));
            }


            // A gradient fill is cloned against the source format. With no gradient, the copy gets
            // a null fill.
            XlsShapeFill newFill;
            if (wrapped.GetFillGradient() != null)
            {
                newFill = ((XlsShapeFill)wrapped.GetFillGradient()).Clone(wrapped);
            }
            else
            {
                newFill = null;
            }


            ExtendedFormat2 result = new ExtendedFormat2(AppImplementation, this, innerFormatRecord);
            // Foreground and background colors are always copied. Border colors are copied only
            // when the workbook is not in the 97–2003 format, so a copy made in that format keeps
            // the border colors of a fresh ExtendedFormat2.
            result.GetForegroundOColor().CopyFrom(wrapped.GetForegroundOColor(), false);
            result.GetBackgroundOColor().CopyFrom(wrapped.GetBackgroundOColor(), false);
            if (Version != ExcelVersion.Version97to2003)
            {
                result.GetTopBorderOColor().CopyFrom(wrapped.GetTopBorderOColor(), false);
                result.GetBottomBorderOColor().CopyFrom(wrapped.GetBottomBorderOColor(), false);
                result.GetLeftBorderOColor().CopyFrom(wrapped.GetLeftBorderOColor(), false);
                result.GetRightBorderOColor().CopyFrom(wrapped.GetRightBorderOColor(), false);
            }

            result.SetFillGradient(newFill);
            return result;
        }

        /// <summary>
        /// This overload is chosen only when the argument's static type is ExtendedFormat2. It
        /// delegates to ConvertRecord with false instead of the copy logic above.
        /// </summary>
        internal ExtendedFormat2 CopyExtFormat(ExtendedFormat2 format)
        {
            return this.ConvertRecord(format, false);
        }
        #endregion
    }
}
