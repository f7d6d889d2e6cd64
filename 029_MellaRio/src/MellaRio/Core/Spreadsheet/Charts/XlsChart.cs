/*
 * Creates, collects and parses a chart, either a chart sheet or one embedded in a worksheet. The
 * default constructor finds the owning workbook and, unless the workbook is loading, builds a
 * default chart: title, legend, major gridlines, walls, floor and plot area. The record-list
 * constructor runs that setup first, then copies one BOF…EOF record run into cfn. ParseData later
 * walks cfn, sends only top-level records to ParseChartRecord, and then applies the error-bar
 * records held back during that pass. Those records are keyed by series index, and the key can be
 * remapped through a dictionary that the chart-record parsing fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Charts;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart : XlsWorksheetBase, IChart, IChartHost, IChartCloneable, ICloneParent
    {
        #region const

        /// <summary>
        /// Name given to a series when no other name is supplied.
        /// </summary>
        internal const string DefaultSeriesName = "Serie1";

        internal const ExcelChartType DefaultChartType = ExcelChartType.ColumnClustered;
        /// <summary>
        /// Fixed name fragments for chart types and their variants; several share the same text,
        /// for example BarTypeName and BarShapeTypeName are both "Bar".
        /// </summary>
        internal const string Type3D = "3D";
        internal const string BarTypeName = "Bar";
        internal const string ClusteredTypeName = "Clustered";
        internal const string ContourTypeName = "Contour";
        internal const string ExplodedTypeName = "Exploded";
        internal const string LineTypeName = "Line";
        internal const string MarkersTypeName = "Markers";
        internal const string NoColorTypeName = "NoColor";
        internal const string Percent100TypeName = "100Percent";
        internal const string SmoothedLineTypeName = "SmoothedLine";
        internal const string StackedTypeName = "Stacked";
        internal const string AreaTypeName = "Area";
        internal const string BarShapeTypeName = "Bar";
        internal const string BubbleTypeName = "Bubble";
        internal const string ColumnTypeName = "Column";
        internal const string ConeTypeName = "Cone";
        internal const string CylinderTypeName = "Cylinder";
        internal const string DoughnutTypeName = "Doughnut";
        internal const string LineChartTypeName = "Line";
        internal const string PieTypeName = "Pie";
        internal const string PyramidTypeName = "Pyramid";
        internal const string RadarTypeName = "Radar";
        internal const string ScatterTypeName = "Scatter";
        internal const string SurfaceTypeName = "Surface";
        internal const string StockTypeName = "Stock";

        // various constants
        private const int DefaultIndex = 0;

        /// <summary>
        /// A literal constant value of 1.
        /// </summary>
        internal const int FirstIndex = 1;

        /// <summary>
        /// A literal constant value of 2.
        /// </summary>
        internal const int SecondIndex = 2;

        /// <summary>
        /// A literal constant value of 3.
        /// </summary>
        internal const int ThirdIndex = 3;

        /// <summary>
        /// Version value used privately by the chart.
        /// </summary>
        private const int DefaultVersion = 1;

        /// <summary>
        /// Maximum fonts in a single file.
        /// </summary>
        private const int MaxInnerFontCount = 506;

        /// <summary>
        /// Per-kind record count limits, used as internal constants.
        /// </summary>
        internal const int SeriesRecordLimit = 328;

        internal const int AxisRecordLimit = 243;

        internal const int ShapeRecordLimit = 3125;

        internal const int FormatRecordLimit = 3283;

        #endregion

        #region Fields

        /// <summary>
        /// Static lookup tables of chart types and names, grouped by the feature each group of
        /// chart types supports.
        /// </summary>
        internal static readonly string[] ChartTypeNames;
        public static readonly ExcelChartType[] DEF_SUPPORT_SERIES_AXIS;
        internal static readonly ExcelChartType[] SeriesAxisChartTypes;
        internal static readonly string[] ErrorBarTypeNames;
        public static readonly string[] DEF_SUPPORT_ERROR_BARS;
        public static readonly ExcelChartType[] DEF_SUPPORT_TREND_LINES;
        internal static readonly ExcelChartType[] SupportWallsFloorTypes;
        private static readonly AxisType[] AxisTypes;
        internal static readonly ExcelChartType[] AreaChartTypes;
        internal static readonly ExcelChartType[] BarChartTypes;
        internal static readonly ExcelChartType[] BubbleChartTypes;
        internal static readonly ExcelChartType[] ColumnChartTypes;
        internal static readonly ExcelChartType[] ConeChartTypes;
        internal static readonly string[] LegendEntryNames;
        internal static readonly ExcelChartType[] DataLabelChartTypes;
        internal static readonly ExcelChartType[] DropLineChartTypes;
        internal static readonly ExcelChartType[] HighLowLineChartTypes;
        internal static readonly ExcelChartType[] CategoryChartTypes;
        internal static readonly ExcelChartType[] MarkerChartTypes;
        internal static readonly ExcelChartType[] Chart3DTypes;
        internal static readonly ExcelChartType[] LineChartTypes;
        internal static readonly ExcelChartType[] BubbleChartTypes2;
        internal static readonly ExcelChartType[] NoAxisChartTypes;
        internal static readonly ExcelChartType[] StockChartTypes;
        internal static readonly ExcelChartType[] ExplodedChartTypes;
        private static readonly ExcelChartType[] DoughnutChartTypes;
        internal static readonly ExcelChartType[] ScatterChartTypes;
        internal static readonly ExcelChartType[] ErrorBarChartTypes;
        internal static readonly ExcelChartType[] CustomFormatChartTypes;
        internal static readonly ExcelChartType[] PerspectiveChartTypes;
        internal static readonly ExcelChartType[] CircularChartTypes;
        internal static readonly ExcelChartType[] FloorChartTypes;
        internal static readonly LegendPositionType[] LegendPositions;
        private static readonly byte[][] PatternBitmaps;
        internal static readonly ExcelChartType[] DefaultAxisChartTypes;
        internal static readonly ExcelChartType[] GroupedChartTypes;

        /// <summary>
        /// Per-chart state follows; flags set inline (include hidden rows, field buttons, legend
        /// keys) start as true.
        /// </summary>
        private bool isSecondaryAxis;
        private bool isEmbedded;
        /// <summary>
        /// The chart type found while loading, kept apart from the current type.
        /// </summary>
        private ExcelChartType detectedChartType;
        private ExcelChartType pivotChartType;
        private IXLSRange dataRange;
        private bool includeHiddenRows = true;
        private bool hasDataTable;

        private XlsChartPageSetup pageSetup;

        /// <summary>
        /// Plot-area geometry values for the chart.
        /// </summary>
        private double plotLeft;
        private double plotTop;
        private double plotWidth;
        private double height;

        /// <summary>
        /// Filled by CollectSeriesRecords with each run of consecutive ChartFbi records found at
        /// the top level.
        /// </summary>
        private List<ChartFbiRecord> formatRecords;
        private XlsChartSeries chartSeries;
        private ChartDataTableXls dataTable;
        private ChartSheetPropsRecord chartOptions;
        private PlotGrowthRecord chartFormat;
        private ChartPosRecord chartAreaProps;
        private XlsChartFrameFormat frameFormat;
        private XlsChartFrameFormat floorFormat;
        protected internal XlsChartTextArea m_title;

        /// <summary>
        /// Raw BIFF records grouped in lists under a sorted integer key.
        /// </summary>
        private TypedSortedListEx<int, List<BiffRecordRaw>> biffRecordGroups
     = new TypedSortedListEx<int, List<BiffRecordRaw>>();

        private ChartAxesGroup primaryAxes;
        private ChartAxesGroup secondaryAxes;
        private XlsChartLegend legend;
        private bool hasLegend;

        private XlsChartWallOrFloor walls;

        private XlsChartWallOrFloor floor;

        private XlsChartPlotArea plotArea;
        private bool isChartLoaded;
        private ExcelChartType currentChartType;

        /// <summary>
        /// Raw chart records, created empty with the chart.
        /// </summary>
        private List<BiffRecordRaw> chartRecords = new List<BiffRecordRaw>();
        /// <summary>
        /// Recreated for each ParseData pass; it keeps the ChartFrtInfo, ChartSxViewLink and
        /// ChartPivotChartBits records as they were read.
        /// </summary>
        private List<BiffRecordRaw> extraRecords;

        private ChartWrapperRecord chartWrapper;
        private RelationsCollection relations;
        private int serialIndex;
        private System.IO.Stream chartStream;
        private bool isSerialized;

        /// <summary>
        /// Error-bar records kept per series index until ParseErrorBars applies them after the
        /// whole chart has been read; it is set to null afterwards.
        /// </summary>
        private Dictionary<int, List<BiffRecordRaw>> errorBarRecords;

        private Stream parseStream;
        private PivotTable pivotTable;
        private string chartSheetName;

        private bool displayEntireFieldButtons = true;
        private bool displayAxisFieldButtons = true;
        private bool displayValueFieldButtons = true;
        private bool displayLegendFieldButtons = true;
        private bool showLegendKeys = true;

        private Stream alternateContentStream;
        private bool isProtected;
        private Stream defaultTextPropertyStream;
        /// <summary>
        /// Series indexes used while the chart is written out.
        /// </summary>
        private int[] seriesIndexes;
        private FontWrapper cachedFont;
        private bool? autoTitleFlag;
        private List<int> serializedAxisIds;
        private Stream bufferStream;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XlsChart"/> class.
        /// </summary>
        internal XlsChart(IApplicationContext application, object parent)
            : base(application, parent)
        {
            // This must run first, because every later step reads m_book, and it throws when the
            // chart has no XlsWorkbook ancestor.
            ResolveWorkbook();
            // The chart counts as embedded when FindParent finds an XlsWorksheetBase among its
            // ancestors; otherwise it stands alone as a chart sheet.
            isEmbedded = FindParent(typeof(XlsWorksheetBase), true) as XlsWorksheetBase != null;
            if (!m_book.Loading)
            {
                // The default title is built only for new charts, because a chart being loaded
                // gets its title from its records.
                InitializeTitle();
            }

            // One primary format is always created and registered, even while loading, so that a
            // chart type is set before any other step asks for one.
            XlsChartFormat format = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)ReservedHandle, PrimaryFormats);
            PrimaryFormats.Add(format, true);
            format.ccv(ExcelChartType.ColumnClustered, false);

            // Defaults that a loaded chart would otherwise read from its records: a legend, major
            // gridlines on the primary value axis, sheet options, walls (true), a floor (false)
            // and a plot area built from the current ChartType.
            if (!m_book.Loading)
            {
                HasLegend = true;
                PrimaryValueAxis.HasMajorGridLines = true;
                chartOptions = (ChartSheetPropsRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartShtprops);
                walls = new ChartWallOrFloor((ExcelObjectFactory)application, this, true);
                floor = new ChartWallOrFloor((ExcelObjectFactory)application, this, false);
                plotArea = new ChartPlotArea((ExcelObjectFactory)application, this, ChartType);
            }
            else if (m_book.Version != ExcelVersion.Version97to2003)
            {
                chartOptions = (ChartSheetPropsRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartShtprops);
            }

            // The chart frame is created in every case, new or loaded.
            CreateChartFrame();
        }

        internal XlsChart(IApplicationContext application, object parent, BiffRecordReader2 reader, ExcelParseOptions options,
                          bool skipParsing, Dictionary<int, int> dictUpdatedSSTIndexes, IDecryptor decryptor)
            : base(application, parent, reader, options, skipParsing, dictUpdatedSSTIndexes, decryptor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XlsChart"/> class. 
        /// Constructor for opening an existing chart.
        /// </summary>
        /// <param name="arrRecords">list of Biff records in the new worksheet.</param>
        /// <param name="iStartPos">The start pos in the record array.</param>
        /// <param name="options">parse strategy.</param>
        internal XlsChart(IApplicationContext application, object parent, System.Collections.IList arrRecords, ref int iStartPos,
                                    ExcelParseOptions options)
            : this(application, parent)
        {
            // Clears the list so it holds only this chart's records before the copy.
            cfn.Clear();
            // Stored so that ParseData can later check the DoNotParseCharts flag.
            this.m_parseOptions = options;

            // Moves iStartPos past this chart's EOF, so the caller carries on with the next
            // substream.
            CollectChartRecords(arrRecords, ref iStartPos, cfn, options);
        }

        private void ResolveWorkbook()
        {
            // The workbook is found by walking up the parent chain.
            m_book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
            if (m_book == null)
            {
                throw new ArgumentNullException("m_book = " + m_book);
            }
        }

        /// <summary>
        /// Builds the default chart title, linked to the chart itself, whose frame interior uses
        /// the default fill.
        /// </summary>
        private void InitializeTitle()
        {
            m_title = new ChartTextArea((ExcelObjectFactory)AppImplementation, this, ObjectTextLinkType.Chart);
            // The title is made bold unless the workbook is in the 97-2003 format and already
            // holds MaxInnerFontCount (506) or more inner fonts. For example, a 97-2003 book with
            // 506 fonts gets a plain title, while a newer-format book with 600 fonts still gets a
            // bold one.
            if (m_book.Version != ExcelVersion.Version97to2003 || m_book.InnerFonts.Count < MaxInnerFontCount)
            {
                m_title.IsBold = true;
            }
            m_title.FrameFormat.Interior.UseDefaultFormat = true;
        }

        #endregion

        #region Parse

        public override void Parse()
        {
            // Set before the base parse runs, so it is in force for the whole of that parse.
            this.KeepRecord = true;
            base.Parse();
        }

        private void SkipUnsupportedRecords(IList arrRecords, ref int iStartPos, ExcelParseOptions options)
        {
        }

        /// <summary>
        /// Parse the data.
        /// </summary>
        /// <param name="dictUpdatedSSTIndexes">The SST dictionary  need update.</param>
        protected internal override void ParseData(Dictionary<int, int> dictUpdatedSSTIndexes)
        {
            // Frames are reset before the option check, so this happens even when chart parsing is
            // skipped.
            ResetFrames();
            // When charts are not to be parsed, the method returns early and IsParsed stays
            // unchanged.
            if ((m_parseOptions & ExcelParseOptions.DoNotParseCharts) != 0)
            {
                return;
            }

            // A data holder, when present, loads the chart part itself, and the record walk below
            // is skipped.
            if (DataHolder != null)
            {
                DataHolder.LoadChartPart(this);
                IsParsed = true;
                return;
            }

            extraRecords = new List<BiffRecordRaw>();
            int i = 0;
            bool chartEnded = false;
            // Reading index 0 here requires cfn to hold at least one record.
            BiffRecordRaw rec = cfn[i];
            // Depth of BOF/EOF nesting. Only records at depth 1 belong to this chart; deeper
            // substreams are stepped over.
            int nesting = 0;
            // This fresh dictionary, not the parameter, is passed down to the record parsers, and
            // ParseErrorBars reads it afterwards.
            Dictionary<int, int> dictUpdatedSST = new Dictionary<int, int>();

            // Example: BOF, A, BOF, B, EOF, C, EOF parses A and C, skips B, and stops after the
            // second EOF once depth returns to 0; records after that point are never read.
            while (i < cfn.Count && !chartEnded)
            {
                rec = cfn[i];

                if (rec.TypeCode == TBIFFRecord.BOF)
                {
                    nesting++;
                    i++;
                    continue;
                }

                if (rec.TypeCode == TBIFFRecord.EOF)
                {
                    nesting--;
                    i++;
                    if (nesting == 0)
                    {
                        chartEnded = true;
                    }
                    continue;
                }

                if (nesting == 1)
                {
                    // ParseChartRecord must advance i itself; a record whose case leaves i
                    // unchanged would be read again forever.
                    ParseChartRecord(rec, ref i, dictUpdatedSST);
                }
                else
                {
                    // Records inside nested substreams, and any before the first BOF, are skipped
                    // one at a time.
                    i++;
                }
            }

            // Protection is prepared after the walk, once every protection record has been passed
            // to cgq.
            PrepareProtection();
            // Error bars are applied last, because their series must exist in chartSeries by then.
            ParseErrorBars(dictUpdatedSST);
            IsParsed = true;
        }

        private void ParseErrorBars(Dictionary<int, int> dictUpdatedSST)
        {
            if (errorBarRecords == null)
            {
                return;
            }

            foreach (KeyValuePair<int, List<BiffRecordRaw>> pair in errorBarRecords)
            {
                // The stored key is the series index as read; if the dictionary has an entry for
                // it, the mapped index is used instead. For example, with the pair 3→1, bars
                // stored under 3 go to series 1.
                int index = pair.Key;

                if (dictUpdatedSST.ContainsKey(index))
                {
                    index = dictUpdatedSST[index];
                }

                List<BiffRecordRaw> list = pair.Value;

                XlsChartSerie series = chartSeries[index];

                series.ParseErrorBars(list);
            }

            // Clearing the map makes a second call do nothing and lets the held records be
            // released.
            errorBarRecords = null;
        }

        /// <summary>
        /// Parses the data.
        /// </summary>
        /// <param name="rec">The rec.</param>
        /// <param name="iRecord">The i record.</param>
        /// <param name="dictUpdatedSST">The dict updated SST.</param>
        private void ParseChartRecord(BiffRecordRaw rec, ref int iRecord, Dictionary<int, int> dictUpdatedSST)
        {
            // Sends one top-level record to its handler. Simple cases read a single record and
            // step iRecord by one. The series, chart-body, header and ChartFbi cases hand iRecord
            // by reference to a callee, which moves it past every record it takes in.
            switch (rec.TypeCode)
            {
                case TBIFFRecord.CodeName:
                    // The code name comes from the record at iRecord, which is the same record as
                    // rec.
                    m_strCodeName = ((CodeNameRecord)cfn[iRecord]).Text;
                    iRecord++;
                    break;
                case TBIFFRecord.WindowZoom:
                    ParseWindowZoom((ChartWrapperRecord)cfn[iRecord++]);
                    break;
                case TBIFFRecord.ObjectProtect:
                    cgq((ObjectProtectRecord)rec);
                    iRecord++;
                    break;
                case TBIFFRecord.ScenProtect:
                    cgq((ScenProtectRecord)rec);
                    iRecord++;
                    break;
                case TBIFFRecord.Password:
                    cgq((PasswordRecord)rec);
                    iRecord++;
                    break;
                case TBIFFRecord.Protect:
                    cgq((IAxisRecordWriter)rec);
                    iRecord++;
                    break;
                case TBIFFRecord.Dimensions:
                    ParseDimensions((DimensionsRecord3)cfn[iRecord++]);
                    break;
                case TBIFFRecord.WindowTwo:
                    ParseWindowTwo((IWindowTwoRecord)cfn[iRecord++]);
                    break;
                case TBIFFRecord.ChartSiIndex:
                    // Here the callee reads the series block and leaves iRecord past its end.
                    ParseSeries(cfn, ref iRecord);
                    break;
                case TBIFFRecord.ChartChart:
                    // The chart-body parser may fill dictUpdatedSST, which ParseErrorBars reads
                    // later to remap series indexes.
                    ParseChartRecords(cfn, ref iRecord, dictUpdatedSST);
                    break;
                case TBIFFRecord.Header:
                    // The page-setup constructor takes in the header and the records after it,
                    // moving iRecord as it goes.
                    pageSetup = new ChartPageSetup((ExcelObjectFactory)ReservedHandle, this, cfn, ref iRecord);
                    break;
                case TBIFFRecord.ChartFbi:
                    CollectSeriesRecords((IList)cfn, ref iRecord);
                    break;
                case TBIFFRecord.ChartFrtInfo:
                case TBIFFRecord.ChartSxViewLink:
                case TBIFFRecord.ChartPivotChartBits:
                    // These records are kept as they are in extraRecords and are not interpreted.
                    extraRecords.Add(rec);
                    iRecord++;
                    break;
                default:
                    // Any other record type is ignored at this level.
                    iRecord++;
                    break;
            }
        }

        /// <summary>
        /// Collects the records of a chart substream.
        /// </summary>
        /// <param name="arrRecords">Array of all chart substream records.</param>
        /// <param name="iStartPos">The start pos in the record array.</param>
        private void CollectChartRecords(IList arrRecords, ref int iStartPos,
                                               List<BiffRecordRaw> list, ExcelParseOptions options)
        {
            // Checks run in order: the list must not be null, the start position must be in range,
            // and the record there must be a BOF.
            if (arrRecords == null)
            {
                throw new ArgumentNullException("source records.");
            }

            if (iStartPos < 0 || iStartPos >= arrRecords.Count)
            {
                throw new ArgumentOutOfRangeException("iStartPos", "iStartPos");
            }

            BiffRecordRaw rec = (BiffRecordRaw)arrRecords[iStartPos];
            if (rec.TypeCode != TBIFFRecord.BOF)
            {
                throw new ArgumentOutOfRangeException("Chart's BOF is null.");
            }

            // The BOF is copied first; the loop then copies every record up to the first EOF,
            // whatever the nesting, and the EOF itself is added after the loop.
            list.Add(rec);
            iStartPos++;
            rec = (BiffRecordRaw)arrRecords[iStartPos];

            while (rec.TypeCode != TBIFFRecord.EOF)
            {
                list.Add(rec);

                // Keeps the position within list of the first MSODrawing record. It is set only
                // while m_iMsoStartIndex is still negative, so later drawing records do not
                // overwrite it.
                if (rec.TypeCode == TBIFFRecord.MSODrawing && m_iMsoStartIndex < 0)
                {
                    m_iMsoStartIndex = list.Count - 1;
                }

                iStartPos++;
                rec = (BiffRecordRaw)arrRecords[iStartPos];
            }

            // When this returns, iStartPos points just past the EOF. For example, a chart held at
            // positions 5 to 12 and started at 5 ends with iStartPos at 13.
            list.Add((BiffRecordRaw)arrRecords[iStartPos]);
            iStartPos++;
        }

        /// <summary>
        /// Called only when the record at iStartPos is a ChartFbi. It takes in that record and
        /// every ChartFbi that directly follows it.
        /// </summary>
        private void CollectSeriesRecords(IList list, ref int iStartPos)
        {
            BiffRecordRaw rec = (BiffRecordRaw)list[iStartPos];

            if (rec.TypeCode != TBIFFRecord.ChartFbi)
            {
                throw new ArgumentOutOfRangeException("iStartPos");
            }

            // The loop stops on the first record that is not a ChartFbi and leaves iStartPos on
            // it, so the ParseData loop handles that record next.
            while (rec.TypeCode == TBIFFRecord.ChartFbi)
            {
                formatRecords.Add((ChartFbiRecord)rec);
                iStartPos++;
                rec = (BiffRecordRaw)list[iStartPos];
            }
        }

        #endregion
    }
}
