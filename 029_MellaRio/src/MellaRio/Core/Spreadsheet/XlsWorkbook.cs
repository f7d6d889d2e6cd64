using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using MellaRio.Core.Parser.Biff_Records;

using lex = MellaRio.Core.Spreadsheet.Collections;
using pvt = MellaRio.Core.Spreadsheet.PivotTables;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        #region Constants

        private const string SummaryInformationStreamName = "\u0005SummaryInformation";
        private const string DocumentSummaryInformationStreamName = "\u0005DocumentSummaryInformation";
        internal const string WorkbookStreamName = "Workbook";
        private const string DEF_BOOK_NAME = "Book";
        private const string VbaProjectStorageName = "_VBA_PROJECT_CUR";
        private const string DEF_VBA_NAME = "VBA";
        private const char cBookUrlMarker = '\x02';
        private const char cSameWorkBookMarker = '\x1';
        private const char cSheetRangeMarker = '\x0';
        private const char cRangeMarker = '\x1';
        private const char cGlobalNameMarker = '\x2';
        private const char cSheetNameMarker = '\x3';
        private const char cWorkbookNameMarker = '\x4';
        private const char cNameRangeMarker = '\x5';
        private const char cNameMarker = '\x6';
        private const char cWorkbookMarker = '\x7';
        private const char cSheetIndexMarker = '\x8';
        private const char cTableMarker = '@';
        private const string cEscapedAposstroph = "\\\\";
        private const int cDefAnsCharSet = 0;
        internal const int WHITE_COLOR_INDEX = 65535;
        private const string cHTTPProtocol = "http:";

        public const int DEF_FIRST_USER_COLOR = 0x08;
        public const string DEF_BAD_SHEET_NAME = "#REF";
        private const int MAX_NUM_ITERATIONS = 0x0A;
        private const string DEF_INLINE_DISP = "inline";
        private const string DEF_ATTACH_DISP = "attachment";
        private const ushort cRainbowColorClasID = 0xFFFF;
        private const string cExcelMime = "Application/x-msexcel";
        private const string cExcelMimeOld = "Application/vnd.ms-excel";
        private const string cExcel2007Mime = "Application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        private const string cCSVMime = "text/csv";
        internal const string DEF_AUTHOR = "VelvetSweatshop";
        internal const char QUOTE = '"';
        const RegexOptions sParseOptions = RegexOptions.Compiled;
        private const string cBookNameGroup = "BookName";
        private const string cSheetNameGroup = "SheetName";
        internal const int DEF_RESERVED_INDEX = 65534;
        private const string cFormatPrefix = "Format_";
        private const int cFirstCode = 77;
        private const int cSecondCode = 79;
        private const char cRangeSeparator = ':';
        #endregion

        #region Fields
        internal bool ContainsMacros;

        internal static readonly Color[] DefaultColors;
        internal static readonly double[] DefaultTints;
        internal static readonly Color[][] DefaultColorSets;

        private static readonly TBIFFRecord[] mCommonRecordsTypes;

        private static readonly Regex sParseRangeReference;

        private static readonly string[] sReservedNames;
        private static readonly char[] sSpecialChars;
        private static readonly int[] sFirstIndexes;
        private static readonly int[] sSecondIndexes;
        internal static readonly Color[] StandardColors;
        private static readonly Color[] sExtraColors;

        // The default palette: the 64 indexed colours of a new workbook, index = ExcelColors value (0-7 the
        // fixed colours, 8-63 the 56 a PALETTE record replaces), as the file format's default indexed colour
        // list gives them (ECMA-376 Part 1, 18.8.27; the same list openpyxl's colors.COLOR_INDEX holds).
        // The other static tables (extra system colours 77-79, reserved names, special name characters, the
        // range-reference pattern, ...) are held by no copy and stay unset.
        static XlsWorkbook()
        {
            int[] rgb = {
                0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
                0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
                0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
                0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
                0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
                0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
                0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
                0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333 };
            DefaultColors = new Color[rgb.Length];
            for (int i = 0; i < rgb.Length; i++)
                DefaultColors[i] = Color.FromArgb(255, Color.FromArgb(rgb[i]));
        }

        private Workbook2 documentCache;
        private PageExporter imageExporter;
        private Spire.License.InternalLicense fInternalLicense;
        private List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> dbgRecords;

        private XlsWorksheetBase activeWorksheet;

        private MellaRio.Collections.WorksheetsCollection mWorksheets;
        private lex.XlsStylesCollection mStyles;
        private lex.XlsFontsCollection mFonts;
        private XfRecordCollection mExtFormats;
        private List<global::NameRecord> mNameRecords;
        private DefinedNameCollection mFormats;

        private Workbook mWorkBook;
        private List<BoundSheet2> mRecords;
        private SSTDictionary mDictionary;
        private List<IRefreshable> mCellValueWriters;
        private string mFullFileName;
        // Pixel widths of the standard font's digit '0' (string and single character measure), -1 = not measured.
        private int mFirstCharSize = -1;
        private int mSecondCharSize = -1;

        private bool fDate1904;
        private bool fIsDisplayPrecision;
        private bool fReadOnly;
        private bool savedFlag;
        private bool fIsNumberValuesStoredAsText;
        private bool fLoading;
        private bool fSaving;
        private bool fIsCellProtection;
        private bool fIsWindowProtection;
        private string fCodeName;
        private bool mHasMacros;
        private bool fIsWindowSizeLocked;
        private bool fCreateBackup;
        private bool fDisableMacrosStart;

        private List<Color> palette;
        internal bool hasCustomPalette;
        private WindowOneRecord fWindowOne;
        private NameRangeCollection2 fNames;
        private lex.XlsChartsCollection charts;
        private lex.XlsWorkbookObjectsCollection objects;
        private PasswordRecord fPassword;
        private ExternSheetRecord2 externSheetRecord;
        private ExternSheetRecord externSheet;
        private CalcRecord calcRecord;
        private bool throwOnUnknownNames;
        private XlsWorkbookShapeData mShapeData;
        private int mReserved1;
        private int mReserved2;
        private int mReserved3;
        private int mReserved4;
        private List<ExtendedFormatRecord> mExtendedFormats;
        private IStreamContainer pageSetupRecord;
        private bool mSaving;
        private bool fAllow3DRangesInDataValidation;

        private lex.XlsExternBookCollection mExtBooks;
        private lex.XlsAddInFunctionsCollection mAddInUdfs;

        private XlsWorkbookShapeData mSecondaryShapeData;

        private BuiltInStylesSettings fCalcProp;
        private lex.XlsPivotCachesCollection pivotCaches;
        private Graphics mGraphics;
        private FormulaUtil formulaUtil;

        private XlsWorksheetCollection mWorkBookGroup;
        private bool fDisplayWorkbookTabs;
        private lex.XlsBuiltInDocumentProperties fUserInfo;
        private CustomDocumentProperties fDocumentSummary;
        internal bool expectHas;

        #region Sorting private members
        private FileSharingRecord fSharingInfo;
        #endregion

        private bool mDetectDateTime;
        private int mReserved5;
        private int mReserved6;

        #region Authentication & security
        private string password;
        internal EncryptionType mPasswordKind;
        private byte[] mEncryptPassword;
        #endregion

        private int fMaxRowCount;
        private int fMaxColCount;
        private int fMaxXFCount;
        private int fMaxIndent;
        private ExcelVersion sourceExcelVersion;

        private int mMaximumImportRows;
        private int mLastUpdateIfNan;
        private WorkbookDataHolder mDataHolder;
        private double mMaxDigitWidth;

        private IntPtr heapHandle;

        private MellaRio.Core.Parser.Biff_Records.BiffRecordRaw dataSourceConnections;

        private List<Color> mCurPalette;

        private Stream ssFileStream;

        private int maxTableIndex;

        private int activeSheetIndex;

        private Stream customTableStylesStream;
        private bool isCompressed;
        private bool isCreated;
        private Dictionary<string, XlsFont> fontsByName;
        private Dictionary<string, XlsFont> fontsByKey;
        private bool hasPivotCache;
        internal bool hasApostrophe;
        private bool? isStartsOrEndsWith;
        private bool needsRecalculation;
        private CompatibilityRecord compatibility;
        private Stream sstStream;
        private bool hasInlineStrings;
#if MELLARIO_SORTER_UNUSED // the workbook sorter: GetSorter is called by no file; DataSorter is held nowhere
        private MellaRio.Core.Spreadsheet.Sorting.DataSorter dataSorter;
#endif
        private bool isConverted;
        private List<Stream> preservedPivotCaches;
        private ExcelParseOptions parseOptions;

        internal Dictionary<int, int> sheetIndexMap;

        private Dictionary<string, pvt.PivotTableStyle> customTableStyles;

        // The sheet kinds that carry shapes, with their heading name in the extended file properties.
        private static Dictionary<ExcelSheetType, string> sheetTypeRecordType = new Dictionary<ExcelSheetType, string>
        {
            { ExcelSheetType.NormalWorksheet, "Worksheets" },
            { ExcelSheetType.ChartSheet, "Charts" }
        };

        List<ChartSheet> chartSheets;

        internal ExcelVersion fileVersion;

        private EventHandler Changed;

        private ReadOnlyFileEventHandler ReadOnlyFileRequested;

        private string defaultTableStyleName;
        private string sheetname;

        private List<CellStyle6> mCellStyles;

        #endregion

        #region Properties

        public IWorksheet ActiveSheet
        {
            get
            {
                return null == activeWorksheet ? null : activeWorksheet as IWorksheet;
            }
        }

        public int ActiveSheetIndex
        {
            get
            {
                if (activeWorksheet == null)
                    return -1;

                return activeWorksheet.RealIndex;
            }
            set
            {
                if (value < 0)
                    activeWorksheet = null;
                else
                    SetActiveWorksheet((XlsWorksheetBase)objects[value]);
            }
        }

        public string Author
        {
            get { return fUserInfo[BuiltInPropertyType.Author].Text; }
            set { fUserInfo[BuiltInPropertyType.Author].Text = value; }
        }

        public IBuiltInDocumentProperties BuiltInDocumentProperties
        {
            get { return fUserInfo as IBuiltInDocumentProperties; }
        }

        public string CodeName
        {
            get { return fCodeName; }
            set { fCodeName = value; }
        }

        public ICustomDocumentProperties CustomDocumentProperties
        {
            get
            {
                return fDocumentSummary;
            }
        }

        public bool Date1904
        {
            get { return fDate1904; }
            set { fDate1904 = value; }
        }

        public bool IsDisplayPrecision
        {
            get { return fIsDisplayPrecision; }
            set { fIsDisplayPrecision = value; }
        }

        public bool IsCellProtection
        {
            get { return fIsCellProtection; }
        }

        public bool IsWindowProtection
        {
            get { return fIsWindowProtection; }
        }

        public INameRanges Names
        {
            [DebuggerStepThrough]
            get
            {
                return fNames;
            }
        }

        public bool ReadOnly
        {
            get { return fReadOnly; }
            internal set { fReadOnly = value; }
        }

        public bool Saved
        {
            get { return savedFlag; }
            set
            {
                if (value != savedFlag && value)
                    Save();

                savedFlag = value;
            }
        }

        public IStyles Styles
        {
            [DebuggerStepThrough]
            get { return mStyles; }
        }

        public bool HasMacros
        {
            get { return mHasMacros; }
            internal set { mHasMacros = value; }
        }

        public IWorksheets Worksheets
        {
            [DebuggerStepThrough]
            get { return mWorksheets; }
        }

        public Color[] Palette
        {
            get
            {
                return palette.ToArray();
            }
        }

        public int DisplayedTab
        {
            get { return WindowOne.FirstVisibleTabIndex; }
            set
            {
                int dispTab = value;
                if (dispTab < 0 || dispTab > objects.Count)
                    throw new ArgumentOutOfRangeException(
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("u\x13{f4Ao\x14wR\x13`", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("韒鄏銛郝\x187", 19));

                WindowOne.FirstVisibleTabIndex = (ushort)dispTab;
                WindowOne.ActiveTabIndex = (ushort)dispTab;
            }
        }

        public ICharts Charts
        {
            get
            {
                return charts;
            }
        }

        public bool ThrowOnUnknownNames
        {
            get { return throwOnUnknownNames; }
            set { throwOnUnknownNames = value; }
        }

        internal Spire.License.InternalLicense InternalLicense
        {
            get { return fInternalLicense; }
            set { fInternalLicense = value; }
        }

        public bool IsHScrollBarVisible
        {
            get { return WindowOne.IsHScrollBarVisible; }
            set { WindowOne.IsHScrollBarVisible = value; }
        }

        public bool IsVScrollBarVisible
        {
            get { return WindowOne.IsVScrollBarVisible; }
            set { WindowOne.IsVScrollBarVisible = value; }
        }

        public bool DisableMacrosStart
        {
            get { return fDisableMacrosStart; }
            set
            {
                if (value != fDisableMacrosStart)
                {
                    fDisableMacrosStart = value;
                    Saved = false;
                }
            }
        }

        public double StandardFontSize
        {
            get { return DefaultFont.Size; }
            set
            {
                DefaultFont.Size = (int)value;

                FontWrapper stdFont = Styles[
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Hy~v~~", 11)].Font as FontWrapper;

                mMaxDigitWidth = -1;

                if (stdFont.Index < 4) stdFont.RaiseAfterChange();
            }
        }

        public string StandardFont
        {
            get { return DefaultFont.FontName; }
            set
            {
                for (int iFont = 0, count = 4; iFont < count; iFont++)
                    ((XlsFont)mFonts[iFont]).FontName = value;
            }
        }

        internal XlsFont DefaultFont
        {
            get { return (XlsFont)mFonts[0]; }
        }

        public bool Allow3DRangesInDataValidation
        {
            get { return fAllow3DRangesInDataValidation; }
            set { fAllow3DRangesInDataValidation = value; }
        }

        public IAddInFunctions AddInFunctions
        {
            get { return mAddInUdfs; }
        }

        internal ICalculationOptions CalculationOptions
        {
            get { return fCalcProp; }
        }

        public string RowSeparator
        {
            get { return FormulaUtil.ArrayRowSeparator; }
        }

        public string ArgumentsSeparator
        {
            get { return FormulaUtil.OperandsSeparator; }
        }

        public IWorksheetGroup WorksheetGroup
        {
            get { return mWorkBookGroup; }
        }

        public bool IsRightToLeft
        {
            get
            {
                return mWorksheets.IsRightToLeft;
            }
            set
            {
                mWorksheets.IsRightToLeft = value;
            }
        }

        public bool DisplayWorkbookTabs
        {
            get { return WindowOne.IsTabsVisible; }
            set
            {
                WindowOne.IsTabsVisible = value;
            }
        }

        public ITabSheets TabSheets
        {
            get { return this.objects; }
        }

        public bool DetectDateTimeInValue
        {
            get { return mDetectDateTime; }
            set { mDetectDateTime = value; }
        }

        public bool UseFastStringSearching
        {
            get { return mDictionary.UseHashForSearching; }
            set { mDictionary.UseHashForSearching = value; }
        }

        public bool ReadOnlyRecommended
        {
            get { return fSharingInfo == null ? false : (fSharingInfo.RecommendReadOnly != 0); }
            set
            {
                if (value)
                {
                    if (fSharingInfo == null)
                    {
                        fSharingInfo =
                            (FileSharingRecord)RecordFactory.CreateRecord(TBIFFRecord.FileSharing);
                    }

                    fSharingInfo.RecommendReadOnly = (ushort)1;
                }
                else
                    if (fSharingInfo != null)
                        fSharingInfo.RecommendReadOnly = (ushort)0;
            }

        }

        public string PasswordToOpen
        {
            get { return password; }
            set
            {
                password = value;
                mPasswordKind = value == null || value.Length == 0 ? EncryptionType.None : EncryptionType.Standard;
            }
        }

        public int MaxRowCount
        {
            get
            {
                return fMaxRowCount;
            }
        }

        public int MaxColumnCount
        {
            get
            {
                return fMaxColCount;
            }
        }

        public int MaxXFCount
        {
            get
            {
                return fMaxXFCount;
            }
        }

        public int MaxIndent
        {
            get
            {
                return fMaxIndent;
            }
        }

        internal int MaxImportRows
        {
            get { return mMaximumImportRows; }
            set { mMaximumImportRows = value; }
        }

        internal ExcelParseOptions Options
        {
            get { return parseOptions; }
            set { parseOptions = value; }
        }

        internal List<Stream> PreservesPivotCache
        {
            get
            {
                if (preservedPivotCaches == null)
                {
                    preservedPivotCaches = new List<Stream>();
                }
                return preservedPivotCaches;
            }
        }

        internal WorkbookDataHolder DataHolder
        {
            get { return mDataHolder; }
        }

        internal Workbook InnerWorkBook
        {
            get { return mWorkBook; }
            set { mWorkBook = value; }
        }

        internal NameRangeCollection2 InnerNamesColection
        {
            get { return fNames; }
        }

        public lex.XlsAddInFunctionsCollection InnerAddInFunctions
        {
            get { return mAddInUdfs; }
        }

        public string FullFileName
        {
            get { return mFullFileName; }
            [DebuggerStepThrough]
            internal set
            {
                mFullFileName = value;
            }
        }

        public lex.XlsFontsCollection InnerFonts
        {
            get { return mFonts; }
        }

        internal XfRecordCollection InnerExtFormats
        {
            get { return mExtFormats; }
        }

        internal DefinedNameCollection InnerFormats
        {
            get { return mFormats; }
        }

        internal SSTDictionary InnerSST
        {
            get { return mDictionary; }
        }

        public bool Loading
        {
            get { return fLoading; }
            internal set { fLoading = value; }
        }

        public bool Saving
        {
            [DebuggerStepThrough]
            get { return fSaving; }
            [DebuggerStepThrough]
            internal set { fSaving = value; }
        }

        internal WindowOneRecord WindowOne
        {
            get
            {
                if (fWindowOne == null)
                    fWindowOne =
                        (WindowOneRecord)RecordFactory.CreateRecord(TBIFFRecord.WindowOne);
                return fWindowOne;
            }
        }

        public int ObjectCount
        {
            get { return objects.Count; }
        }
        public void SetMaxDigitWidth(int w)
        {
            mMaxDigitWidth = w;
        }
        public double MaxDigitWidth
        {
            get
            {
                if (mMaxDigitWidth <= 0)
                {
                    mMaxDigitWidth = GetMaxDigitWidth();
                }

                return mMaxDigitWidth;
            }
        }

        internal Stream SSTStream
        {
            get { return sstStream; }
            set { sstStream = value; }
        }

        internal bool HasInlineStrings
        {
            get { return hasInlineStrings; }
            set { hasInlineStrings = value; }
        }

        internal PasswordRecord Password
        {
            get
            {
                if (fPassword == null)
                {
                    fPassword =
                        (PasswordRecord)RecordFactory.CreateRecord(TBIFFRecord.Password);
                }
                return fPassword;
            }
            set { fPassword = value; }
        }
        #endregion
    }
}
