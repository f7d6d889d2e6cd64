// Written from its callers (ChartAxesGroup, XlsChart, ChartAxisReader/Writer): the chart axis model over the MS-XLS axis block (Axis, CatSerRange/ValueRange, YMult, Tick, FontX, AxisLine/LineFormat).
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public abstract class XlsChartAxis : XlsObject, IChartAxis
    {
        // The axis ids the xlsx reader takes as defaults (ChartAxisReader): primary category/value, secondary category/value.
        // The series axis id is the code's own number.
        private static readonly int[] DefaultAxisIds = { 57253888, 61870848, 59983360, 62908672 };
        private const int DefaultSeriesAxisId = 63149376;

        private AxisType m_axisType;
        private bool m_isPrimary;
        private IFont m_font;
        private XlsChartFrameFormat m_frameFormat;
        private ChartShadow m_shadow;
        private XlsChartTextArea m_title;
        private IChartTextArea m_displayUnitLabel;
        // The records of the axis block between Begin and End as read, written back in their order.
        private List<BiffRecordRaw> m_blockRecords;

        protected double m_minValue;
        protected double m_maxValue;
        protected double m_majorUnit;
        protected double m_minorUnit;
        protected double m_crossesAt;
        protected bool m_isAutoMin = true;
        protected bool m_isAutoMax = true;
        protected bool m_isAutoMajor = true;
        protected bool m_isAutoMinor = true;
        protected bool m_isAutoCross = true;
        protected bool m_isMaxCross;
        protected bool m_isLogScale;
        protected bool m_isReversed;
        protected double m_logBase = 10;

        internal XlsChartAxis(IApplicationContext application, object parent, AxisType axisType, bool isPrimary)
            : base(application, parent)
        {
            m_axisType = axisType;
            m_isPrimary = isPrimary;
            AxisId = axisType == AxisType.Serie ? DefaultSeriesAxisId : DefaultAxisIds[(isPrimary ? 0 : 2) + (axisType == AxisType.Value ? 1 : 0)];
            Visible = true;
            MajorTickMark = TickMarkType.TickMarkOutside;
            MinorTickMark = TickMarkType.TickMarkNone;
            TickLabelPosition = TickLabelPositionType.TickLabelPositionNextToAxis;
            NumberFormat = "General";
            IsSourceLinked = true;
            IsAutoTextRotation = true;
            AutoTickLabelSpacing = true;
            AutoTickMarkSpacing = true;
            TickLabelSpacing = 1;
            TickMarkSpacing = 1;
            Offset = 100;
            BaseUnitIsAuto = true;
            CategoryType = CategoryType.Automatic;
            MultiLevelLable = true;
            DisplayUnit = ChartDisplayUnitType.None;
            ParagraphType = ChartParagraphType.Default;
            AxisPosition = axisType == AxisType.Value ? (isPrimary ? ChartAxisPos.Left : ChartAxisPos.Right) : ChartAxisPos.Bottom;
        }

        internal XlsChartAxis(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos, bool isPrimary)
            : this(application, parent, GetAxisType(records, pos), isPrimary)
        {
            Parse(records, ref pos);
        }

        private static AxisType GetAxisType(IList<BiffRecordRaw> records, int pos)
        {
            if (records == null)
                throw new ArgumentNullException("records");
            switch (((ChartAxisRecord)records[pos]).AxisType)
            {
                case ChartAxisRecord.ChartAxisType.ValueAxis: return AxisType.Value;
                case ChartAxisRecord.ChartAxisType.SeriesAxis: return AxisType.Serie;
                default: return AxisType.Category;
            }
        }

        #region Properties

        public int AxisId { get; set; }

        public AxisType AxisType => m_axisType;

        public bool IsPrimary => m_isPrimary;

        public XlsChart ParentXlsChart => (XlsChart)FindParent(typeof(XlsChart), true);

        public IFont Font
        {
            get
            {
                if (m_font == null)
                    m_font = (IFont)ParentXlsChart.Font.Clone(ParentXlsChart);
                return m_font;
            }
            set
            {
                m_font = value;
                if (!IsChartFont)
                    m_hasOwnFont = true;
            }
        }

        // Set while the chart's own font is given to the axis: the axis keeps following the chart's text settings.
        internal bool IsChartFont { get; set; }

        // True while the axis has no font of its own (no FontX read, no font set).
        internal bool IsDefaultTextSettings => !m_hasOwnFont;
        private bool m_hasOwnFont;

        public XlsChartFrameFormat FrameFormat
        {
            get
            {
                if (m_frameFormat == null)
                    m_frameFormat = new XlsChartFrameFormat(ReservedHandle, this);
                return m_frameFormat;
            }
        }

        public ChartShadow ShadowProperties
        {
            get
            {
                if (m_shadow == null)
                    m_shadow = new ChartShadow(AppImplementation, this);
                return m_shadow;
            }
        }

        public IChartTextArea TitleArea => m_title;

        public string Title
        {
            get { return m_title == null ? null : m_title.Text; }
            set
            {
                if (m_title == null)
                    m_title = new MellaRio.Charts.ChartTextArea((ExcelObjectFactory)ReservedHandle, this);
                m_title.Text = value;
            }
        }

        public bool HasAxisTitle => m_title != null;

        public IChartTextArea DisplayUnitLabel
        {
            get
            {
                if (m_displayUnitLabel == null)
                    m_displayUnitLabel = new MellaRio.Charts.ChartTextArea((ExcelObjectFactory)ReservedHandle, this);
                return m_displayUnitLabel;
            }
        }

        public bool HasDisplayUnitLabel { get; set; }

        public ChartDisplayUnitType DisplayUnit { get; set; }

        public double DisplayUnitCustom { get; set; }

        public bool Visible { get; set; }

        public bool Deleted { get; set; }

        public bool HasMajorGridLines { get; set; }

        public bool HasMinorGridLines { get; set; }

        // The gridline formats (the spPr of c:majorGridlines/c:minorGridlines), made on first use.
        public IChartGridLine MajorGridLines
        {
            get
            {
                if (m_majorGridLines == null)
                    m_majorGridLines = new XlsChartGridLine(ReservedHandle, this);
                return m_majorGridLines;
            }
        }
        private XlsChartGridLine m_majorGridLines;

        public IChartGridLine MinorGridLines
        {
            get
            {
                if (m_minorGridLines == null)
                    m_minorGridLines = new XlsChartGridLine(ReservedHandle, this);
                return m_minorGridLines;
            }
        }
        private XlsChartGridLine m_minorGridLines;

        internal TickMarkType MajorTickMark { get; set; }

        internal TickMarkType MinorTickMark { get; set; }

        internal TickLabelPositionType TickLabelPosition { get; set; }

        internal ChartAxisPos AxisPosition { get; set; }

        public ChartParagraphType ParagraphType { get; set; }

        public CategoryType CategoryType { get; set; }

        public string NumberFormat { get; set; }

        public bool IsSourceLinked { get; set; }

        public int TextRotationAngle
        {
            get { return m_textRotationAngle; }
            set
            {
                // a rotation of its own ends the automatic one
                if (value != m_textRotationAngle)
                    IsAutoTextRotation = false;
                m_textRotationAngle = value;
            }
        }
        private int m_textRotationAngle;

        public bool IsAutoTextRotation { get; set; }

        public string Vert { get; set; }

        public string ExtensionValue { get; set; }

        // The crossing axis id the xlsx writer writes when set.
        public string cii { get; set; }

        public bool AutoTickLabelSpacing { get; set; }

        public bool AutoTickMarkSpacing { get; set; }

        public int TickLabelSpacing { get; set; }

        public int TickMarkSpacing { get; set; }

        public int Offset { get; set; }

        public bool MultiLevelLable { get; set; }

        public bool BaseUnitIsAuto { get; set; }

        public ChartBaseUnitType BaseUnit { get; set; }

        public ChartBaseUnitType MajorUnitScale { get; set; }

        public ChartBaseUnitType MinorUnitScale { get; set; }

        public double MinValue
        {
            get { return m_minValue; }
            set { m_minValue = value; m_isAutoMin = false; }
        }

        public double MaxValue
        {
            get { return m_maxValue; }
            set { m_maxValue = value; m_isAutoMax = false; }
        }

        public bool IsAutoMin
        {
            get { return m_isAutoMin; }
            set { m_isAutoMin = value; }
        }

        public bool IsAutoMax
        {
            get { return m_isAutoMax; }
            set { m_isAutoMax = value; }
        }

        public double MajorUnit
        {
            get { return m_majorUnit; }
            set { m_majorUnit = value; m_isAutoMajor = false; }
        }

        public double MinorUnit
        {
            get { return m_minorUnit; }
            set { m_minorUnit = value; m_isAutoMinor = false; }
        }

        public bool IsAutoMajor
        {
            get { return m_isAutoMajor; }
            set { m_isAutoMajor = value; }
        }

        public bool IsAutoMinor
        {
            get { return m_isAutoMinor; }
            set { m_isAutoMinor = value; }
        }

        public bool IsLogScale
        {
            get { return m_isLogScale; }
            set { m_isLogScale = value; }
        }

        public double LogBase
        {
            get { return m_logBase; }
            set { m_logBase = value; }
        }

        public bool IsReversed
        {
            get { return m_isReversed; }
            set { m_isReversed = value; }
        }

        public double CrossesAt
        {
            get { return m_crossesAt; }
            set { m_crossesAt = value; m_isAutoCross = false; }
        }

        public bool IsAutoCross
        {
            get { return m_isAutoCross; }
            set { m_isAutoCross = value; }
        }

        public bool IsMaxCross
        {
            get { return m_isMaxCross; }
            set { m_isMaxCross = value; }
        }

        #endregion

        #region Methods

        internal void SetTitle(XlsChartTextArea title)
        {
            m_title = title;
        }

        internal void UpdateTickRecord(TickLabelPositionType position)
        {
            TickLabelPosition = position;
        }

        // The axis records name no external sheet (MS-XLS Axis/CatSerRange/ValueRange/Tick/FontX): nothing to mark or renumber.
        internal void MarkUsedReferences(bool[] usedItems)
        {
        }

        internal void UpdateReferenceIndexes(int[] arrUpdatedIndexes)
        {
        }

        // Reads the axis block: Axis, Begin, ..., End; leaves pos at the record after End.
        private void Parse(IList<BiffRecordRaw> records, ref int pos)
        {
            records[pos].CheckTypeCode(TBIFFRecord.ChartAxis);
            pos++;
            records[pos].CheckTypeCode(TBIFFRecord.Begin);
            pos++;
            m_blockRecords = new List<BiffRecordRaw>();
            int depth = 1;
            while (true)
            {
                BiffRecordRaw record = records[pos];
                pos++;
                if (record.TypeCode == TBIFFRecord.Begin)
                    depth++;
                else if (record.TypeCode == TBIFFRecord.End && --depth == 0)
                    break;
                m_blockRecords.Add(record);
                if (depth != 1)
                    continue;
                switch (record.TypeCode)
                {
                    case TBIFFRecord.ChartCatserRange:
                        ReadCategoryRange((ChartCategoryRangeRecord)record);
                        break;
                    case TBIFFRecord.ChartValueRange:
                        ReadValueRange((ChartValueRangeRecord)record);
                        break;
                    case TBIFFRecord.ChartAxisDisplayUnits:
                        ChartDisplayUnitsRecord units = (ChartDisplayUnitsRecord)record;
                        DisplayUnit = units.DisplayUnit;
                        DisplayUnitCustom = units.CustomValue;
                        HasDisplayUnitLabel = units.ShowLabel;
                        break;
                    case TBIFFRecord.ChartTick:
                        AxisTickRecord tick = (AxisTickRecord)record;
                        MajorTickMark = tick.MajorTickMark;
                        MinorTickMark = tick.MinorTickMark;
                        TickLabelPosition = tick.TickLabelPosition;
                        if (tick.RotationAngle != 0)
                            TextRotationAngle = tick.RotationAngle;
                        break;
                    case TBIFFRecord.ChartFontx:
                        m_hasOwnFont = true;
                        m_font = new FontWrapper((XlsFont)ParentXlsChart.ParentWorkbook.InnerFonts[((ChartFontxRecord)record).FontIndex]);
                        break;
                    case TBIFFRecord.ChartAxisLineFormat:
                        AxisLineIdentifierType line = ((ChartAxisLineFormatRecord)record).AxisLineIdentifierType;
                        if (line == AxisLineIdentifierType.MajorGridLine)
                            HasMajorGridLines = true;
                        else if (line == AxisLineIdentifierType.MinorGridLine)
                            HasMinorGridLines = true;
                        break;
                }
            }
        }

        // MS-XLS CatSerRange: catCross, catLabel, catMark, fBetween/fMaxCross/fReverse.
        private void ReadCategoryRange(ChartCategoryRangeRecord range)
        {
            m_crossesAt = range.FirstRow;
            TickLabelSpacing = range.LastRow;
            TickMarkSpacing = range.FirstCol;
            AutoTickLabelSpacing = TickLabelSpacing == 1;
            AutoTickMarkSpacing = TickMarkSpacing == 1;
            AxisBetweenCategories = range.Indexed;
            m_isMaxCross = range.MaxCross;
            m_isReversed = range.Stacked;
        }

        // MS-XLS ValueRange: fAutoMin, fAutoMax, fAutoMajor, fAutoMinor, fAutoCross, fLog, fReversed, fMaxCross.
        private void ReadValueRange(ChartValueRangeRecord range)
        {
            m_minValue = range.ValueMinimum;
            m_maxValue = range.ValueMaximum;
            m_majorUnit = range.MajorUnit;
            m_minorUnit = range.MinorUnit;
            m_crossesAt = range.CrossesAt;
            m_isAutoMin = range.Flag0;
            m_isAutoMax = range.Flag1;
            m_isAutoMajor = range.Flag2;
            m_isAutoMinor = range.Flag3;
            m_isAutoCross = range.Flag4;
            m_isLogScale = range.Flag5;
            m_isReversed = range.Flag6;
            m_isMaxCross = range.Flag7;
        }

        public bool AxisBetweenCategories { get; set; } = true;

        internal void SerializeDataToList(IList<IRecordStorage> records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            ChartAxisRecord axis = (ChartAxisRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxis);
            axis.SetAxisType(m_axisType == AxisType.Value ? ChartAxisRecord.ChartAxisType.ValueAxis
                : m_axisType == AxisType.Serie ? ChartAxisRecord.ChartAxisType.SeriesAxis : ChartAxisRecord.ChartAxisType.CategoryAxis);
            records.Add(axis);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));

            bool majorDone = false, minorDone = false, tickDone = false, rangeDone = false;
            if (m_blockRecords != null)
            {
                for (int i = 0; i < m_blockRecords.Count; i++)
                {
                    BiffRecordRaw record = m_blockRecords[i];
                    switch (record.TypeCode)
                    {
                        case TBIFFRecord.ChartCatserRange:
                        case TBIFFRecord.ChartValueRange:
                            records.Add(CreateRangeRecord());
                            rangeDone = true;
                            continue;
                        case TBIFFRecord.ChartAxisDisplayUnits:
                            records.Add(CreateDisplayUnitsRecord());
                            continue;
                        case TBIFFRecord.ChartTick:
                            records.Add(CreateTickRecord());
                            tickDone = true;
                            continue;
                        case TBIFFRecord.ChartAxisLineFormat:
                            AxisLineIdentifierType line = ((ChartAxisLineFormatRecord)record).AxisLineIdentifierType;
                            bool keep = line == AxisLineIdentifierType.MajorGridLine ? HasMajorGridLines
                                : line == AxisLineIdentifierType.MinorGridLine ? HasMinorGridLines : true;
                            majorDone |= line == AxisLineIdentifierType.MajorGridLine;
                            minorDone |= line == AxisLineIdentifierType.MinorGridLine;
                            if (!keep)
                            {
                                // the LineFormat that follows belongs to the dropped gridline
                                if (i + 1 < m_blockRecords.Count && m_blockRecords[i + 1].TypeCode == TBIFFRecord.ChartLineFormat)
                                    i++;
                                continue;
                            }
                            break;
                    }
                    records.Add((IRecordStorage)record.Clone());
                }
            }
            if (!rangeDone)
                records.Add(CreateRangeRecord());
            if (!tickDone)
                records.Add(CreateTickRecord());
            if (HasMajorGridLines && !majorDone)
                AddGridLine(records, AxisLineIdentifierType.MajorGridLine);
            if (HasMinorGridLines && !minorDone)
                AddGridLine(records, AxisLineIdentifierType.MinorGridLine);

            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
        }

        // A category axis written with a ValueRange (scatter/bubble) keeps it.
        private bool UsesValueRange => m_blockRecords != null && m_blockRecords.Exists(r => r.TypeCode == TBIFFRecord.ChartValueRange);

        private BiffRecordRaw CreateRangeRecord()
        {
            if (m_axisType == AxisType.Value || UsesValueRange)
            {
                ChartValueRangeRecord range = (ChartValueRangeRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartValueRange);
                range.ValueMinimum = m_minValue;
                range.ValueMaximum = m_maxValue;
                range.MajorUnit = m_majorUnit;
                range.MinorUnit = m_minorUnit;
                range.CrossesAt = m_crossesAt;
                range.Flag0 = m_isAutoMin;
                range.Flag1 = m_isAutoMax;
                range.Flag2 = m_isAutoMajor;
                range.Flag3 = m_isAutoMinor;
                range.Flag4 = m_isAutoCross;
                range.Flag5 = m_isLogScale;
                range.Flag6 = m_isReversed;
                range.Flag7 = m_isMaxCross;
                return range;
            }
            ChartCategoryRangeRecord catRange = (ChartCategoryRangeRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartCatserRange);
            catRange.FirstRow = (ushort)Math.Max(1, m_crossesAt);
            catRange.LastRow = (ushort)Math.Max(1, TickLabelSpacing);
            catRange.FirstCol = (ushort)Math.Max(1, TickMarkSpacing);
            catRange.Indexed = AxisBetweenCategories;
            catRange.MaxCross = m_isMaxCross;
            catRange.Stacked = m_isReversed;
            return catRange;
        }

        private BiffRecordRaw CreateDisplayUnitsRecord()
        {
            ChartDisplayUnitsRecord units = (ChartDisplayUnitsRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxisDisplayUnits);
            units.DisplayUnit = DisplayUnit;
            units.CustomValue = DisplayUnitCustom;
            units.ShowLabel = HasDisplayUnitLabel;
            return units;
        }

        private BiffRecordRaw CreateTickRecord()
        {
            AxisTickRecord tick = (AxisTickRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartTick);
            tick.MajorTickMark = MajorTickMark;
            tick.MinorTickMark = MinorTickMark;
            tick.TickLabelPosition = TickLabelPosition;
            if (!IsAutoTextRotation)
                tick.RotationAngle = (short)m_textRotationAngle;
            return tick;
        }

        private static void AddGridLine(IList<IRecordStorage> records, AxisLineIdentifierType line)
        {
            ChartAxisLineFormatRecord axisLine = (ChartAxisLineFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxisLineFormat);
            axisLine.AxisLineIdentifierType = line;
            records.Add(axisLine);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.ChartLineFormat));
        }

        // The axis title is written in the axes group after the axes (MS-XLS AXES: ATTACHEDLABEL per axis).
        internal void SerializeTitle(IList<IRecordStorage> records)
        {
            if (m_title != null)
                m_title.SerializeDataToList(records);
        }

        public XlsChartAxis Clone(object parent, Dictionary<int, int> dicFontIndexes, Dictionary<string, string> dicNewSheetNames)
        {
            XlsChartAxis clone = (XlsChartAxis)MemberwiseClone();
            clone.SetParent(parent);
            if (m_blockRecords != null)
                clone.m_blockRecords = m_blockRecords.ConvertAll(r => (BiffRecordRaw)r.Clone());
            clone.m_font = null;
            if (m_font != null)
                clone.m_font = (IFont)((FontWrapper)m_font).Clone(clone);
            clone.m_frameFormat = null;
            clone.m_shadow = null;
            clone.m_displayUnitLabel = null;
            if (m_majorGridLines != null)
                clone.m_majorGridLines = m_majorGridLines.Clone(clone);
            if (m_minorGridLines != null)
                clone.m_minorGridLines = m_minorGridLines.Clone(clone);
            if (m_title != null)
                clone.m_title = (XlsChartTextArea)m_title.Clone(clone, dicFontIndexes, dicNewSheetNames);
            return clone;
        }

        #endregion
    }

    public class XlsChartValueAxis : XlsChartAxis, IChartValueAxis, IAxisScale
    {
        internal XlsChartValueAxis(IApplicationContext application, object parent, AxisType axisType, bool isPrimary)
            : base(application, parent, axisType, isPrimary)
        {
        }

        internal XlsChartValueAxis(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos, bool isPrimary)
            : base(application, parent, records, ref pos, isPrimary)
        {
        }

        // The xlsx reader's majorUnit/minorUnit: the unit is set, the automatic flag cleared.
        internal void SetMajorUnit(double value)
        {
            MajorUnit = value;
        }

        internal void SetMinorUnit(double value)
        {
            MinorUnit = value;
        }
    }

    // A category axis is a value axis on scatter/bubble charts (ChartAxisWriter writes it as valAx).
    public class XlsChartCategoryAxis : XlsChartValueAxis, IChartCategoryAxis
    {
        // The range the chart's category labels come from (set with the chart's data range).
        public IXLSRange CategoryLabels { get; set; }

        internal XlsChartCategoryAxis(IApplicationContext application, object parent, AxisType axisType, bool isPrimary)
            : base(application, parent, axisType, isPrimary)
        {
        }

        internal XlsChartCategoryAxis(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos, bool isPrimary)
            : base(application, parent, records, ref pos, isPrimary)
        {
        }

        public bool IsChartBubbleOrScatter
        {
            get
            {
                ExcelChartType type = ParentXlsChart.ChartType;
                return Array.IndexOf(XlsChart.ScatterChartTypes, type) != -1 || Array.IndexOf(XlsChart.BubbleChartTypes2, type) != -1;
            }
        }
    }

    // A major or minor gridline of an axis: the line, shadow and 3-D format of its xlsx spPr, as ChartAxisReader.ReadGridLine
    // reads them and ChartAxisWriter.SerializeChartGridLine writes the line.
    public class XlsChartGridLine : XlsObject, IChartGridLine
    {
        private XlsChartBorder m_border;
        private MellaRio.ChartShadow m_shadow;
        private MellaRio.Format3D m_format3D;

        internal XlsChartGridLine(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public XlsChartBorder Border
        {
            get
            {
                if (m_border == null)
                    m_border = new MellaRio.Charts.ChartBorder(ReservedHandle, this);
                return m_border;
            }
        }

        public MellaRio.ChartShadow Shadow
        {
            get
            {
                if (m_shadow == null)
                    m_shadow = new MellaRio.ChartShadow(ReservedHandle, this);
                return m_shadow;
            }
        }

        public MellaRio.Format3D Format3D
        {
            get
            {
                if (m_format3D == null)
                    m_format3D = new MellaRio.Format3D(ReservedHandle, this);
                return m_format3D;
            }
        }

        internal XlsChartGridLine Clone(object parent)
        {
            XlsChartGridLine result = (XlsChartGridLine)MemberwiseClone();
            result.SetParent(parent);
            if (m_border != null)
                result.m_border = m_border.Clone(result);
            if (m_shadow != null)
                result.m_shadow = m_shadow.Clone(result);
            if (m_format3D != null)
                result.m_format3D = m_format3D.Clone(result);
            return result;
        }
    }

    public class XlsChartSeriesAxis : XlsChartAxis, IChartSeriesAxis
    {
        internal XlsChartSeriesAxis(IApplicationContext application, object parent, AxisType axisType, bool isPrimary)
            : base(application, parent, axisType, isPrimary)
        {
        }

        internal XlsChartSeriesAxis(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos, bool isPrimary)
            : base(application, parent, records, ref pos, isPrimary)
        {
        }
    }
}

namespace MellaRio.Core
{
    // The public axis interfaces: the members their callers use through them (XlsChart, ChartAxisReader/Writer).
    public interface IChartAxis
    {
        AxisType AxisType { get; }
        string Title { get; set; }
        bool HasMajorGridLines { get; set; }
        bool HasMinorGridLines { get; set; }
        bool Visible { get; set; }
    }

    public interface IChartValueAxis : IChartAxis
    {
        bool IsMaxCross { get; set; }
    }

    public interface IChartCategoryAxis : IChartValueAxis
    {
        bool AxisBetweenCategories { get; set; }
        IXLSRange CategoryLabels { get; set; }
    }

    public interface IChartSeriesAxis : IChartAxis
    {
    }

    // The format of an axis gridline as the xlsx chart reader and writer use it (ChartAxisReader.ReadGridLine,
    // ChartAxisWriter.SerializeChartGridLine).
    public interface IChartGridLine
    {
        MellaRio.Core.Spreadsheet.Charts.XlsChartBorder Border { get; }
        MellaRio.ChartShadow Shadow { get; }
        MellaRio.Format3D Format3D { get; }
    }
}

namespace MellaRio.Charts
{
    using MellaRio.Core.Parser.Biff_Records;
    using MellaRio.Core.Spreadsheet.Charts;

    public class ChartCategoryAxis : XlsChartCategoryAxis
    {
        internal ChartCategoryAxis(IApplicationContext application, object parent, AxisType axisType, bool isPrimary = true)
            : base(application, parent, axisType, isPrimary) { }
        internal ChartCategoryAxis(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos, bool isPrimary)
            : base(application, parent, records, ref pos, isPrimary) { }
    }

    public class ChartValueAxis : XlsChartValueAxis
    {
        internal ChartValueAxis(IApplicationContext application, object parent, AxisType axisType, bool isPrimary = true)
            : base(application, parent, axisType, isPrimary) { }
        internal ChartValueAxis(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos, bool isPrimary)
            : base(application, parent, records, ref pos, isPrimary) { }
    }

    public class ChartSeriesAxis : XlsChartSeriesAxis
    {
        internal ChartSeriesAxis(IApplicationContext application, object parent, AxisType axisType, bool isPrimary = true)
            : base(application, parent, axisType, isPrimary) { }
        internal ChartSeriesAxis(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos, bool isPrimary)
            : base(application, parent, records, ref pos, isPrimary) { }
    }
}
