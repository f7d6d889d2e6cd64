/*
 * Holds one chart series: its value, category and bubble sources (worksheet ranges, or literal
 * values kept as BIFF records), its name formula, its data points, its error bars and its axis
 * group. Either constructor finds the parent chart objects and sets defaults, and the record-based
 * one then reads the series from the BIFF record stream. Assigning a range clears the literal
 * records for that role, and literal-value getters rebuild their arrays from those records on
 * first read. Changes are pushed to the owning chart: the title can follow the series name, and
 * axis changes re-initialise the chart's axes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartSerie : XlsObject, IChartSerie, INamedRange2, IRefreshable
    {
        #region Internal Fields
        internal const int MaxCellIndex = 0xFFFF;
        const int MaxDataPointIndex = 0xFFFC;

        /// <summary>
        /// Starts at 0 for every new series.
        /// </summary>
        private int seriesIndex = 0;

        /// <summary>
        /// Marker value meaning no index has been assigned.
        /// </summary>
        internal const int NoIndex = -1;

        internal const string TrueText = "TRUE";
        internal const string FalseText = "FALSE";

        #region Events

        /// <summary>
        /// Private backing delegate for the ValueRangeChanged event.
        /// </summary>
        private XlsEventHandler valueChanged;
        #endregion

        #endregion

        #region Fields
        private IXLSRange valuesRange;
        private IXLSRange categoriesRange;
        private IXLSRange bubblesRange;

        /// <summary>
        /// Maps each link role to its ChartAIRecord, so there is at most one record per role.
        /// </summary>
        private Dictionary<ChartAIRecord.LinkIndex, ChartAIRecord> linkLookup = new Dictionary<ChartAIRecord.LinkIndex, ChartAIRecord>();
        /// <summary>
        /// Starts true and is cleared whenever Name is assigned a new value.
        /// </summary>
        private bool hasCustomName = true;

        /// <summary>
        /// Literal values for each role, kept as records; emptied whenever the matching range
        /// property is assigned.
        /// </summary>
        private List<BiffRecordRaw> valueRecords = new List<BiffRecordRaw>();
        private List<BiffRecordRaw> categoryRecords = new List<BiffRecordRaw>();
        private List<BiffRecordRaw> bubbleRecords = new List<BiffRecordRaw>();

        private string formulaText;

        private Ptg[] formulaTokens;
        private int chartGroupValue;

        private XlsWorkbook workbook;
        private SeriesRecord serieFormat;
        private XlsChart chart;
        private XlsChartSeries chartSeries;
        private int chartGroupNumber;

        protected internal XlsChartDataPointsCollection m_dataPoints;

        private ExcelChartType chartType;

        internal event XlsEventHandler ValueRangeChanged
        {
            add { valueChanged += value; }
            remove { valueChanged -= value; }
        }

        private bool[] pointVisibility;
        private object[] enteredValues;
        private object[] enteredCategoryLabels;
        private object[] enteredBubbles;

        private long[] recordOffsets;
        private IXLSRange nameRange;
        private string parsedNonDefaultText;
        private ErrorBars yErrorBars;
        private ErrorBars xErrorBars;
        private ChartSerieFontSettings serieLabels;
        private bool? invertNegaColorValue = null;

        private string cachedTitle;
        private string cachedLabel;
        private string cachedFormula;
        private string cachedText;
        private XlsEventHandler nameChangedHandler;
        /// <summary>
        /// -1 until an order is assigned.
        /// </summary>
        private int orderValue = -1;
        #endregion
        #region Constructor

        internal XlsChartSerie(IApplicationContext book, object parent)
            : base(book, parent)
        {
            // Parents are found before defaults are created, so CreateDefaults can rely on them.
            FindParents();
            CreateDefaults();
        }

        internal XlsChartSerie(IApplicationContext book, object parent, IList<BiffRecordRaw> records, ref int iCurrentRecord)
            : this(book, parent)
        {
            // The index is passed by reference, so any advance ParseSeries makes is seen by the
            // caller.
            ParseSeries(records, ref iCurrentRecord);
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return GetFormulaText();
            }
            set
            {
                // Assigning the same text again does nothing, including the title update below.
                if (formulaText != value)
                {
                    // The first character is not examined, so a value of length 0 or 1, or one
                    // whose remaining characters are only spaces, tabs, CR or LF, counts as blank,
                    // and blank text never reaches SetSourceRangeFromFormula.
                    bool bIsBlank = true;
                    for (int i = 1; value != null && i < value.Length; i++)
                    {
                        if (value[i] != '\t' && value[i] != '\n' && value[i] != ' ' && value[i] != '\r')
                        {
                            bIsBlank = false;
                            break;
                        }
                    }

                    if (!bIsBlank)
                        SetSourceRangeFromFormula(value);

                    formulaText = value;
                    hasCustomName = false;

                    // Tokens are parsed only for non-blank text starting with '='; other names
                    // leave formulaTokens as they were.
                    if (value != null && value.Length > 0 && !bIsBlank && value[0] == '=')
                        formulaTokens = ParseFormulaPtgs();

                    // Outside of loading, an untitled chart takes the series name as its title
                    // when this is the only series or the chart type has an empty format string.
                    // For example, a one-series chart with no title gets the text GetFormulaText
                    // returns for the new name.
                    if (!chart.Loading && (chart.ChartTitle == null || chart.ChartTitle.Length == 0))
                    {
                        string strType = XlsChartFormat.GetFormatString(chart.ChartType);
                        if (chartSeries.Count == 1 || strType == "")
                            chart.ChartTitle = Name;
                    }
                }
            }
        }

        public CellRange NamedRange
        {
            get
            {
                // The result is discarded; the call comes first so that whatever it does to
                // nameRange has happened before the field is read. The cast yields null when
                // nameRange is not a CellRange.
                GetFormulaText();
                return nameRange as CellRange;
            }
        }

        public IXLSRange Values
        {
            get { return valuesRange; }
            set
            {
                if (valuesRange != value)
                {
                    valueRecords.Clear();

                    // The event arguments are built before the field is overwritten, so they carry
                    // both the old and the new range.
                    XlsEventArgs args = new XlsEventArgs(valuesRange, value, "Values");
                    valuesRange = value;
                    RaiseValuesChanged(args);
                }
            }
        }

        public IXLSRange CategoryLabels
        {
            get { return categoriesRange; }
            set
            {
                if (categoriesRange != value)
                {
                    categoryRecords.Clear();
                    categoriesRange = value;
                    UpdateCategories();
                }
            }
        }

        public IXLSRange Bubbles
        {
            get { return bubblesRange; }
            set
            {
                if (bubblesRange != value)
                {
                    bubbleRecords.Clear();
                    bubblesRange = value;
                    UpdateBubbles();
                }
            }
        }

        /// <summary>
        /// Simply forwards to Index in both directions.
        /// </summary>
        public int RealIndex
        {
            get { return Index; }
            set { Index = value; }
        }

        public IChartDataPoints DataPoints
        {
            get
            {
                // Created on first access; the ReservedHandle cast throws InvalidCastException if
                // the handle is not an ExcelObjectFactory.
                if (m_dataPoints == null)
                    m_dataPoints = new ChartDataPointsCollection((ExcelObjectFactory)ReservedHandle, this);
                return m_dataPoints;
            }
        }

        public IChartSerieDataFormat Format { get { return m_dataPoints.DefaultDataPoint.DataFormat; } }

        public ExcelChartType SerieType
        {
            get { return ParseChartType(); }
            set { SetChartType(value, false); }
        }

        public bool UsePrimaryAxis
        {
            get
            {
                XlsChartFormat format = GetCommonSerieFormat();
                return format.IsPrimaryAxis;
            }
            set
            {
                // Only types listed in XlsChart.BarChartTypes may change axis; any other type
                // throws even when the value would not change.
                if (Array.IndexOf<ExcelChartType>(XlsChart.BarChartTypes, this.SerieType) == -1)
                    throw new NotSupportedException("PrimaryAxis");
                // The axis group is moved only on a real change, but the secondary axes are
                // initialised on every false assignment, and axis visibility is reapplied whenever
                // no series is left on the secondary axis.
                if (value != UsePrimaryAxis)
                {
                    UpdateSerieAxisGroup(value);
                    chart.IsManuallyFormatted = true;
                }
                if (!value)
                {
                    chart.SecondaryParentAxis.InitializeAxes(true);
                }
                if (!chartSeries.HasSecondaryAxisSeries())
                    chart.ApplyAxisVisibility();
            }
        }


        public object[] EnteredDirectlyValues
        {
            get
            {
                // Built from the records on first read and then cached.
                if (enteredValues == null)
                    enteredValues = GetRecordObjectArray(valueRecords);

                return enteredValues;
            }
            set
            {
                // Null and empty arrays both throw ArgumentNullException.
                if (value == null || value.Length == 0)
                    throw new ArgumentNullException("EnteredDirectlyValues");
                else
                {
                    // The records are rebuilt from the array, with IsNonTextRow deciding the flag
                    // that BuildRecordList receives.
                    bool bIsNonText = IsNonTextRow(value);
                    valueRecords = BuildRecordList(bIsNonText, value);
                    enteredValues = value;
                }
            }
        }

        public object[] EnteredDirectlyCategoryLabels
        {
            get
            {
                if (enteredCategoryLabels == null)
                    enteredCategoryLabels = GetRecordObjectArray(categoryRecords);
                return enteredCategoryLabels;
            }
            set
            {
                if (value == null || value.Length == 0)
                    throw new ArgumentNullException("EnteredDirectlyCategoryLabels");
                else
                {
                    bool bIsNonText = IsNonTextRow(value);
                    categoryRecords = BuildRecordList(bIsNonText, value);
                    enteredCategoryLabels = value;
                }
            }
        }

        public object[] EnteredDirectlyBubbles
        {
            get
            {
                if (enteredBubbles == null)
                    enteredBubbles = GetRecordObjectArray(bubbleRecords);
                return enteredBubbles;
            }
            set
            {
                if (value == null || value.Length == 0)
                    throw new ArgumentNullException("EnteredDirectlyBubbles");
                else
                {
                    // Clearing Bubbles first empties the old records and runs UpdateBubbles, after
                    // which the new records replace them.
                    Bubbles = null;
                    bool bIsNonText = IsNonTextRow(value);
                    bubbleRecords = BuildRecordList(bIsNonText, value);
                    enteredBubbles = value;
                    return;
                }
            }
        }

        public IChartErrorBars ErrorBarsY
        {
            get
            {
                // Reading this before HasErrorBarsY is true throws ApplicationException.
                if (yErrorBars == null)
                    throw new ApplicationException("There's no errorbars y");
                return yErrorBars;
            }
        }

        public bool HasErrorBarsY
        {
            get { return yErrorBars != null; }
            set
            {
                // Setting the current state again is a no-op, so existing error bars keep their
                // settings.
                if (HasErrorBarsY == value)
                    return;

                if (value)
                {
                    // Enabling fails for 3D charts, and for series whose format string is not in
                    // XlsChart.DEF_SUPPORT_ERROR_BARS.
                    if (chart.IsChart3D)
                        throw new NotSupportedException("Y error bars do not exist on 3D charts");

                    string strType = XlsChartFormat.GetFormatString(this.SerieType);
                    if (Array.IndexOf<string>(XlsChart.DEF_SUPPORT_ERROR_BARS, strType) == -1)
                        throw new NotSupportedException("Y error bars do not exist on 3D charts");

                    if (yErrorBars == null)
                        yErrorBars = new ErrorBars((ExcelObjectFactory)ReservedHandle, this, true);
                }
                else
                {
                    // Disabling drops the object, so turning bars back on later starts again from
                    // new ErrorBars.
                    yErrorBars = null;
                }
            }
        }

        public IChartErrorBars ErrorBarsX
        {
            get
            {
                if (xErrorBars == null)
                    throw new ApplicationException("There's no errorbars x");
                return xErrorBars;
            }
        }

        public bool HasErrorBarsX
        {
            get { return xErrorBars != null; }
            set
            {
                if (HasErrorBarsX == value)
                    return;

                if (value)
                {
                    // Only series whose format string is "Surface" or "Bar" can have X error bars.
                    if (XlsChartFormat.GetFormatString(this.SerieType) != "Surface"
                       && XlsChartFormat.GetFormatString(this.SerieType) != "Bar")
                        throw new NotSupportedException("X error bars do not exist on Line charts");

                    if (xErrorBars == null)
                        xErrorBars = new ErrorBars((ExcelObjectFactory)ReservedHandle, this, false);
                }
                else
                {
                    xErrorBars = null;
                }
            }
        }

        public IChartTrendLines TrendLines
        {
            get
            {
                return serieLabels;
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// The overloads fill in defaults step by step: Include Both, then Type Fixed, then a value
        /// of 10 for Y bars and 1 for X bars.
        /// </summary>
        public IChartErrorBars ErrorBar(bool bIsY)
        {
            return ErrorBar(bIsY, ErrorBarIncludeType.Both);
        }
        public IChartErrorBars ErrorBar(bool bIsY, ErrorBarIncludeType include)
        {
            return ErrorBar(bIsY, include, ErrorBarType.Fixed);
        }

        public IChartErrorBars ErrorBar(bool bIsY, ErrorBarIncludeType include, ErrorBarType type)
        {
            double value = bIsY ? 10 : 1;
            return ErrorBar(bIsY, include, type, value);
        }

        public IChartErrorBars ErrorBar(bool bIsY, ErrorBarIncludeType include, ErrorBarType type, double numberValue)
        {
            // Custom bars need extra data that this overload cannot take, so they are rejected
            // here.
            if (type == ErrorBarType.Custom)
                throw new ArgumentException("Custom ErrorType instead of useing ErrorBar(bool bIsY, ErrorBarIncludeType include, ErrorBarType type),please use method ErrorBarsX.ChangeType(ErrorBarType.Custom,customType,customValue)");

            ErrorBars errorBars;
            if (bIsY)
            {
                // Enabling through the property applies its chart-type checks, which may throw,
                // and reuses any error bars already present.
                HasErrorBarsY = true;
                errorBars = yErrorBars;
            }
            else
            {
                HasErrorBarsX = true;
                errorBars = xErrorBars;
            }

            ((IChartErrorBars)errorBars).Type = type;
            ((IChartErrorBars)errorBars).Include = include;
            ((IChartErrorBars)errorBars).NumberValue = numberValue;
            ((IChartErrorBars)errorBars).Border.UseDefaultFormat = true;
            // Each call overwrites type, include, value and border, even on error bars that
            // already existed.
            errorBars.IsDefaultSet = true;
            return errorBars;
        }

        #endregion
    }
}
