// Written from its callers: the chart group of MS-XLS (CRT: ChartFormat Begin Bar|Line|Pie|Area|Scatter|Radar|RadarArea|Surf|BopPop
// [CrtLink] [SeriesList] [Chart3d] [LD] [DropBar x2] *CrtLine [SS] ... End), its collections and the up/down bars (DropBar block).
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartFormat : XlsObject, IChartFormat
    {
        private const int DefaultDoughnutHoleSize = 50;

        private ChartChartFormatRecord m_chartFormat;
        // the chart-group type record: Bar, Line, Pie, Area, Scatter, Radar, RadarArea, Surf or BopPop
        private BiffRecordRaw m_typeRecord;
        private SeriesIndexRecord m_seriesList;
        private Chart3DRecord m_chart3D;
        private XlsChartDropBar m_firstDropBar;
        private XlsChartDropBar m_secondDropBar;
        // CrtLine: a ChartLine record with the LineFormat that follows it
        private List<ChartLineRecord> m_lines = new List<ChartLineRecord>();
        private List<XlsChartBorder> m_lineFormats = new List<XlsChartBorder>();
        private XlsChartSerieDataFormat m_dataFormat;
        // the records of the block this class does not model (BopPopCustom, CrtLink, DefaultText blocks, ShapeProps, ...), as
        // read, each with its place: 0 after the type record, 1 before the SS block, 2 after it
        private List<KeyValuePair<int, BiffRecordRaw>> m_otherRecords = new List<KeyValuePair<int, BiffRecordRaw>>();

        internal XlsChartFormat(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {
            m_chartFormat = (ChartChartFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartChartFormat);
            m_typeRecord = RecordFactory.CreateRecord(TBIFFRecord.ChartBar);
        }

        #region Records

        public TBIFFRecord FormatRecordType
        {
            get { return m_typeRecord.TypeCode; }
        }

        public int DrawingZOrder
        {
            get { return m_chartFormat.ReservedValue; }
            set { m_chartFormat.ReservedValue = (ushort)value; }
        }

        public bool IsVaryColor
        {
            get { return m_chartFormat.IsVisible; }
            set { m_chartFormat.IsVisible = value; }
        }

        public XlsChartSerieDataFormat DataFormatOrNull
        {
            get { return m_dataFormat; }
        }

        public bool IsPrimaryAxis
        {
            get
            {
                XlsChartFormatCollection formats = Parent as XlsChartFormatCollection;
                return formats == null || formats.IsPrimary;
            }
        }

        private ChartBarRecord Bar
        {
            get { return m_typeRecord as ChartBarRecord; }
        }

        private ChartPieRecord2 Pie
        {
            get { return m_typeRecord as ChartPieRecord2; }
        }

        private ChartPieRecord BopPop
        {
            get { return m_typeRecord as ChartPieRecord; }
        }

        private ChartScatterRecord Scatter
        {
            get { return m_typeRecord as ChartScatterRecord; }
        }

        // the flags word of the Line (fStacked, f100, fHasShadow) and RadarArea (fRdrAxLab, fHasShadow) records,
        // whose classes keep their data raw
        private bool GetRawFlag(int bit)
        {
            byte[] data = m_typeRecord.GetRawData();
            return data != null && data.Length >= 2 && (data[0] & (1 << bit)) != 0;
        }

        private void SetRawFlag(int bit, bool value, int size)
        {
            byte[] data = m_typeRecord.GetRawData();
            if (data == null || data.Length < size)
            {
                byte[] grown = new byte[size];
                if (data != null)
                    Array.Copy(data, grown, data.Length);
                data = grown;
            }
            if (value)
                data[0] |= (byte)(1 << bit);
            else
                data[0] &= (byte)~(1 << bit);
            m_typeRecord.SetRawData(data);
        }

        #endregion

        #region Bar, Line, Area, Surface, Scatter

        public bool IsHorizontalBar
        {
            get { return Bar != null && Bar.GetFlagZero(); }
            set { if (Bar != null) Bar.SetFlagZero(value); }
        }

        public bool StackValuesBar
        {
            get { return Bar != null && Bar.GetFlagOne(); }
            set { if (Bar != null) Bar.SetFlagOne(value); }
        }

        public bool ShowAsPercentsBar
        {
            get { return Bar != null && Bar.IsReadOnly(); }
            set { if (Bar != null) Bar.SetFlagTwo(value); }
        }

        public int GapWidth
        {
            get
            {
                if (Bar != null)
                    return Bar.GetGapWidth();
                if (BopPop != null)
                    return BopPop.GetFourthValue();
                return 0;
            }
            set
            {
                if (Bar != null)
                    Bar.SetGapWidth((ushort)value);
                else if (BopPop != null)
                    BopPop.SetFourthValue((ushort)value);
            }
        }

        // Bar pcOverlap (MS-XLS): the record keeps it as the negated row delta
        public int Overlap
        {
            get { return Bar != null ? -Bar.GetRowDelta() : 0; }
            set { if (Bar != null) Bar.SetRowDelta(-value); }
        }

        public bool StackValuesLine
        {
            get { return FormatRecordType == TBIFFRecord.ChartLine && GetRawFlag(0); }
            set { if (FormatRecordType == TBIFFRecord.ChartLine) SetRawFlag(0, value, 2); }
        }

        public bool ShowAsPercentsLine
        {
            get { return FormatRecordType == TBIFFRecord.ChartLine && GetRawFlag(1); }
            set { if (FormatRecordType == TBIFFRecord.ChartLine) SetRawFlag(1, value, 2); }
        }

        // Area fStacked
        public bool IsStacked
        {
            get { ChartAreaRecord area = m_typeRecord as ChartAreaRecord; return area != null && area.IsAutoFormat(); }
            set { ChartAreaRecord area = m_typeRecord as ChartAreaRecord; if (area != null) area.IsAutoFormat(value); }
        }

        // Area f100: the values shown as parts of 100 percent
        public bool IsCategoryBrokenDown
        {
            get { ChartAreaRecord area = m_typeRecord as ChartAreaRecord; return area != null && area.IsAutoFill(); }
            set { ChartAreaRecord area = m_typeRecord as ChartAreaRecord; if (area != null) area.IsAutoFill(value); }
        }

        // Surf fFillSurface
        public bool IsFillSurface
        {
            get { ChartSurfaceRecord surface = m_typeRecord as ChartSurfaceRecord; return surface != null && surface.GetFlagBit0(); }
            set { ChartSurfaceRecord surface = m_typeRecord as ChartSurfaceRecord; if (surface != null) surface.SetFlagBit0(value); }
        }

        // Scatter (MS-XLS): pcBubbleSizeRatio at 0, wBubbleSize at 2, fBubbles bit 0 and fShowNegBubbles bit 1 at 4
        public bool IsBubbles
        {
            get { return Scatter != null && Scatter.ShowNegatives; }
            set { if (Scatter != null) Scatter.ShowNegatives = value; }
        }

        public bool ShowNegativeBubbles
        {
            get { return Scatter != null && Scatter.Shadow; }
            set { if (Scatter != null) Scatter.Shadow = value; }
        }

        public int BubbleScale
        {
            get { return Scatter != null ? Scatter.SeriesCount : 0; }
            set { if (Scatter != null) Scatter.SeriesCount = (ushort)value; }
        }

        public BubbleSizeType SizeRepresents
        {
            get { return Scatter != null ? Scatter.BubbleSizeType : BubbleSizeType.Area; }
            set { if (Scatter != null) Scatter.BubbleSizeType = value; }
        }

        public bool IsMarker
        {
            get { return m_dataFormat == null || m_dataFormat.IsMarker; }
        }

        public bool IsSmoothed
        {
            get { return m_dataFormat != null && m_dataFormat.IsSmoothed; }
        }

        public bool IsLine
        {
            get { return m_dataFormat == null || m_dataFormat.HasBorderLine; }
        }

        #endregion

        #region Pie, doughnut, pie of pie

        // Pie (MS-XLS): anStart at 0, pcDonut at 2, fShowLdrLines bit 1 at 4
        public int FirstSliceAngle
        {
            get { return Pie != null ? Pie.PieType : 0; }
            set { if (Pie != null) Pie.PieType = (ushort)value; }
        }

        public int DoughnutHoleSize
        {
            get { return Pie != null ? Pie.Explosion : 0; }
            set { if (Pie != null) Pie.Explosion = (ushort)value; }
        }

        public bool IsShowLeaderLines
        {
            get { return Pie != null && Pie.HasLeaderLines; }
            set { if (Pie != null) Pie.HasLeaderLines = value; }
        }

        // the xlsx leader-line wedge callout of the labels; no .xls record holds it
        public bool HasWedgeCallout { get; set; }

        public ChartPieType PieChartType
        {
            get { return BopPop != null ? BopPop.GetPieType() : ChartPieType.Normal; }
            set { if (BopPop != null) BopPop.SetPieType(value); }
        }

        public SplitType SplitType
        {
            get { return BopPop != null ? BopPop.GetSplitType() : SplitType.Position; }
            set { if (BopPop != null) BopPop.SetSplitType(value); }
        }

        // iSplitPos for a split by position, pcSplitPercent for one by percent, numSplitValue otherwise
        public int SplitValue
        {
            get
            {
                if (BopPop == null)
                    return 0;
                switch (BopPop.GetSplitType())
                {
                    case SplitType.Position:
                        return BopPop.GetFirstValue();
                    case SplitType.Percent:
                        return BopPop.GetSecondValue();
                    default:
                        return BopPop.GetThreshold();
                }
            }
            set
            {
                if (BopPop == null)
                    return;
                switch (BopPop.GetSplitType())
                {
                    case SplitType.Position:
                        BopPop.SetFirstValue((ushort)value);
                        break;
                    case SplitType.Percent:
                        BopPop.SetSecondValue((ushort)value);
                        break;
                    default:
                        BopPop.SetThreshold(value);
                        break;
                }
            }
        }

        public int PieSecondSize
        {
            get { return BopPop != null ? BopPop.GetThirdValue() : 0; }
            set { if (BopPop != null) BopPop.SetThirdValue((ushort)value); }
        }

        // the series lines (CrtLine id 2) of a pie of pie or bar of pie
        public XlsChartBorder PieSeriesLine
        {
            get
            {
                int index = FindLine(DropLineStyleType.Series);
                if (index < 0)
                    index = AddLine(DropLineStyleType.Series);
                return m_lineFormats[index];
            }
        }

        #endregion

        #region Lines and drop bars

        public bool IsChartChartLine
        {
            get { return m_lines.Count > 0; }
        }

        public DropLineStyleType LineStyle
        {
            get { return m_lines.Count > 0 ? m_lines[0].GetLineStyle() : DropLineStyleType.Drop; }
            set
            {
                if (m_lines.Count > 0)
                    m_lines[0].SetLineStyle(value);
                else
                    AddLine(value);
            }
        }

        private int FindLine(DropLineStyleType style)
        {
            for (int i = 0; i < m_lines.Count; i++)
            {
                if (m_lines[i].GetLineStyle() == style)
                    return i;
            }
            return -1;
        }

        private int AddLine(DropLineStyleType style)
        {
            ChartLineRecord line = (ChartLineRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartChartLine);
            line.SetLineStyle(style);
            m_lines.Add(line);
            m_lineFormats.Add(new MellaRio.Charts.ChartBorder(ReservedHandle, this));
            return m_lines.Count - 1;
        }

        public bool IsDropBar
        {
            get { return m_firstDropBar != null; }
            set
            {
                if (value == IsDropBar)
                    return;
                if (value)
                {
                    m_firstDropBar = new MellaRio.Charts.ChartDropBar(ReservedHandle, this);
                    m_secondDropBar = new MellaRio.Charts.ChartDropBar(ReservedHandle, this);
                }
                else
                {
                    m_firstDropBar = null;
                    m_secondDropBar = null;
                }
            }
        }

        public IChartDropBar FirstDropBar
        {
            get { return m_firstDropBar; }
        }

        public IChartDropBar SecondDropBar
        {
            get { return m_secondDropBar; }
        }

        #endregion

        #region 3-D (the Chart3d record of MS-XLS)

        // Chart3d flags at offset 12: fPerspective bit 0 (the record's RightAngleAxes: the axes are at right angles when it
        // is clear), fCluster bit 1 (its AutoScale), f3DScaling bit 2 (its ClusterLayout), fWalls2D bit 5 (its HasFloor)
        public bool Is3D
        {
            get { return m_chart3D != null; }
            set
            {
                if (value == Is3D)
                    return;
                m_chart3D = value ? (Chart3DRecord)RecordFactory.CreateRecord(TBIFFRecord.Chart3D) : null;
            }
        }

        private Chart3DRecord Chart3D
        {
            get
            {
                if (m_chart3D == null)
                    m_chart3D = (Chart3DRecord)RecordFactory.CreateRecord(TBIFFRecord.Chart3D);
                return m_chart3D;
            }
        }

        public int Rotation
        {
            get { return Chart3D.Rotation; }
            set { Chart3D.Rotation = (ushort)value; }
        }

        public int Elevation
        {
            get { return Chart3D.Elevation; }
            set { Chart3D.Elevation = (short)value; }
        }

        public int Perspective
        {
            get { return Chart3D.Perspective; }
            set { Chart3D.Perspective = (ushort)value; }
        }

        public int HeightPercent
        {
            get { return Chart3D.Height; }
            set { Chart3D.Height = (ushort)value; }
        }

        public int DepthPercent
        {
            get { return Chart3D.Depth; }
            set { Chart3D.Depth = (ushort)value; }
        }

        public int GapDepth
        {
            get { return Chart3D.Gap; }
            set { Chart3D.Gap = (ushort)value; }
        }

        public bool RightAngleAxes
        {
            get { return !Chart3D.RightAngleAxes; }
            set { Chart3D.RightAngleAxes = !value; }
        }

        public bool IsClustered
        {
            get { return Chart3D.AutoScale; }
            set { Chart3D.AutoScale = value; }
        }

        public bool AutoScaling
        {
            get { return Chart3D.ClusterLayout; }
            set { Chart3D.ClusterLayout = value; }
        }

        public bool WallsAndGridlines2D
        {
            get { return Chart3D.HasFloor; }
            set { Chart3D.HasFloor = value; }
        }

        public bool IsDefaultRotation
        {
            get { return Chart3D.RotationDirty; }
        }

        public bool IsDefaultElevation
        {
            get { return Chart3D.ElevationDirty; }
        }

        #endregion

        #region Chart type

        // the chart-group record a chart type is drawn with
        internal static TBIFFRecord GetGroupRecordType(ExcelChartType type)
        {
            switch (type)
            {
                case ExcelChartType.Line:
                case ExcelChartType.LineStacked:
                case ExcelChartType.Line100PercentStacked:
                case ExcelChartType.LineMarkers:
                case ExcelChartType.LineMarkersStacked:
                case ExcelChartType.LineMarkers100PercentStacked:
                case ExcelChartType.Line3D:
                case ExcelChartType.StockHighLowClose:
                case ExcelChartType.StockOpenHighLowClose:
                    return TBIFFRecord.ChartLine;
                case ExcelChartType.Pie:
                case ExcelChartType.Pie3D:
                case ExcelChartType.PieExploded:
                case ExcelChartType.Pie3DExploded:
                case ExcelChartType.Doughnut:
                case ExcelChartType.DoughnutExploded:
                    return TBIFFRecord.ChartPie;
                case ExcelChartType.PieOfPie:
                case ExcelChartType.PieBar:
                    return TBIFFRecord.ChartBoppop;
                case ExcelChartType.ScatterMarkers:
                case ExcelChartType.ScatterSmoothedLineMarkers:
                case ExcelChartType.ScatterSmoothedLine:
                case ExcelChartType.ScatterLineMarkers:
                case ExcelChartType.ScatterLine:
                case ExcelChartType.Bubble:
                case ExcelChartType.Bubble3D:
                    return TBIFFRecord.ChartScatter;
                case ExcelChartType.Area:
                case ExcelChartType.AreaStacked:
                case ExcelChartType.Area100PercentStacked:
                case ExcelChartType.Area3D:
                case ExcelChartType.Area3DStacked:
                case ExcelChartType.Area3D100PercentStacked:
                    return TBIFFRecord.ChartArea;
                case ExcelChartType.Radar:
                case ExcelChartType.RadarMarkers:
                    return TBIFFRecord.ChartRadar;
                case ExcelChartType.RadarFilled:
                    return TBIFFRecord.ChartRadarArea;
                case ExcelChartType.Surface3D:
                case ExcelChartType.Surface3DNoColor:
                case ExcelChartType.SurfaceContour:
                case ExcelChartType.SurfaceContourNoColor:
                    return TBIFFRecord.ChartSurface;
                case ExcelChartType.CombinationChart:
                case ExcelChartType.StockVolumeHighLowClose:
                case ExcelChartType.StockVolumeOpenHighLowClose:
                    throw new ArgumentException("type");
                default:
                    return TBIFFRecord.ChartBar;
            }
        }

        // the name of the chart-group record of a chart type, as the record type names it without its Chart prefix: Bar, Line,
        // Pie, Area, Scatter, Radar, RadarArea, Surface or Boppop
        internal static string ccp(ExcelChartType type)
        {
            // a combination chart has no group record of its own
            if (type == ExcelChartType.CombinationChart)
                return null;
            if (type == ExcelChartType.StockVolumeHighLowClose || type == ExcelChartType.StockVolumeOpenHighLowClose)
                return TBIFFRecord.ChartBar.ToString().Substring(5);
            return GetGroupRecordType(type).ToString().Substring(5);
        }

        internal static string GetFormatString(ExcelChartType type)
        {
            return ccp(type);
        }

        internal static string GetChartTypeName(ExcelChartType type)
        {
            return ccp(type);
        }

        internal static string GetSerieName(ExcelChartType type)
        {
            return ccp(type);
        }

        internal static string GetType(ExcelChartType type)
        {
            return ccp(type);
        }

        internal static string GetChartStartType(ExcelChartType type)
        {
            return ccp(type);
        }

        // a group name held as a hidden string; not written
        internal const string geo = "";

        // sets the group up for a chart type (the chart's own first group)
        internal void ccv(ExcelChartType type, bool isDefault)
        {
            ccw(type, isDefault);
        }

        // sets the records of the group up for a chart type
        internal void ccw(ExcelChartType type, bool isSeriesCreation)
        {
            TBIFFRecord recordType = GetGroupRecordType(type);
            if (m_typeRecord == null || m_typeRecord.TypeCode != recordType)
                m_typeRecord = RecordFactory.CreateRecord(recordType);
            string name = type.ToString();
            bool is100 = name.IndexOf("100PercentStacked", StringComparison.Ordinal) != -1;
            bool stacked = is100 || name.EndsWith("Stacked", StringComparison.Ordinal);
            m_dataFormat = null;
            m_chart3D = null;
            m_lines.Clear();
            m_lineFormats.Clear();
            IsDropBar = false;
            IsVaryColor = false;
            switch (recordType)
            {
                case TBIFFRecord.ChartBar:
                    SetBarType(type, name, stacked, is100);
                    break;
                case TBIFFRecord.ChartLine:
                    StackValuesLine = stacked;
                    ShowAsPercentsLine = is100;
                    if (type == ExcelChartType.Line3D)
                    {
                        Is3D = true;
                        RightAngleAxes = false;
                    }
                    else if (type == ExcelChartType.StockHighLowClose || type == ExcelChartType.StockOpenHighLowClose)
                    {
                        LineStyle = DropLineStyleType.HiLow;
                        IsDropBar = type == ExcelChartType.StockOpenHighLowClose;
                        DataFormat.ChangeLineDataFormat(ExcelChartType.Line);
                    }
                    else
                    {
                        DataFormat.ChangeLineDataFormat(type);
                    }
                    break;
                case TBIFFRecord.ChartPie:
                    IsVaryColor = true;
                    if (type == ExcelChartType.Doughnut || type == ExcelChartType.DoughnutExploded)
                        DoughnutHoleSize = DefaultDoughnutHoleSize;
                    if (type == ExcelChartType.Pie3D || type == ExcelChartType.Pie3DExploded)
                    {
                        Is3D = true;
                        Rotation = 0;
                    }
                    break;
                case TBIFFRecord.ChartBoppop:
                    IsVaryColor = true;
                    PieChartType = type == ExcelChartType.PieBar ? ChartPieType.Bar : ChartPieType.Pie;
                    LineStyle = DropLineStyleType.Series;
                    break;
                case TBIFFRecord.ChartScatter:
                    if (type == ExcelChartType.Bubble || type == ExcelChartType.Bubble3D)
                        IsBubbles = true;
                    else
                        DataFormat.ChangeScatterDataFormat(type);
                    break;
                case TBIFFRecord.ChartArea:
                    IsStacked = stacked;
                    IsCategoryBrokenDown = is100;
                    if (name.StartsWith("Area3D", StringComparison.Ordinal))
                    {
                        Is3D = true;
                        RightAngleAxes = stacked;
                    }
                    break;
                case TBIFFRecord.ChartRadar:
                    DataFormat.ChangeRadarDataFormat(type);
                    break;
                case TBIFFRecord.ChartRadarArea:
                    // RadarArea: fRdrAxLab (the category labels shown) in a flags word, two unused bytes
                    SetRawFlag(0, true, 4);
                    break;
                case TBIFFRecord.ChartSurface:
                    IsFillSurface = type == ExcelChartType.Surface3D || type == ExcelChartType.SurfaceContour;
                    Is3D = true;
                    RightAngleAxes = false;
                    if (type == ExcelChartType.SurfaceContour || type == ExcelChartType.SurfaceContourNoColor)
                    {
                        Rotation = 0;
                        Elevation = 90;
                        Perspective = 0;
                    }
                    break;
            }
        }

        private void SetBarType(ExcelChartType type, string name, bool stacked, bool is100)
        {
            StackValuesBar = stacked;
            ShowAsPercentsBar = is100;
            IsHorizontalBar = name.IndexOf("Bar", StringComparison.Ordinal) != -1;
            if (stacked)
                Overlap = 100;
            bool cylinder = name.StartsWith("Cylinder", StringComparison.Ordinal);
            bool cone = name.StartsWith("Cone", StringComparison.Ordinal);
            bool pyramid = name.StartsWith("Pyramid", StringComparison.Ordinal);
            if (!(cylinder || cone || pyramid) && name.IndexOf("3D", StringComparison.Ordinal) == -1)
                return;
            // the plain 3-D types (Column3D, Cylinder3DClustered, ...) draw the series one behind the other
            bool plain3D = type == ExcelChartType.Column3D || name.EndsWith("3DClustered", StringComparison.Ordinal)
                && (cylinder || cone || pyramid);
            Is3D = true;
            IsClustered = !plain3D;
            RightAngleAxes = !plain3D;
            if (cylinder || cone || pyramid)
            {
                // Chart3DBarShape (MS-XLS): riser 0 rectangle, 1 ellipse; taper 0 none, 1 to the maximum of the chart
                DataFormat.BarType = pyramid ? BaseFormatType.Rectangle : BaseFormatType.Circle;
                DataFormat.BarTopType = cylinder ? TopFormatType.Straight : TopFormatType.Sharp;
            }
        }

        private XlsChartSerieDataFormat DataFormat
        {
            get
            {
                if (m_dataFormat == null)
                    m_dataFormat = new MellaRio.Charts.ChartSerieDataFormat((ExcelObjectFactory)ReservedHandle, this);
                return m_dataFormat;
            }
        }

        // stock high-low-close: lines with high-low lines and no lines between the points
        internal void cda()
        {
            ccw(ExcelChartType.StockHighLowClose, false);
            DataFormat.LineProperties.Pattern = ChartLinePatternType.None;
        }

        // stock open-high-low-close: as above with up and down bars
        internal void cdb()
        {
            ccw(ExcelChartType.StockOpenHighLowClose, false);
            DataFormat.LineProperties.Pattern = ChartLinePatternType.None;
        }

        // the volume columns of the volume stock types
        internal void cdc()
        {
            ccw(ExcelChartType.ColumnClustered, false);
        }

        // the high-low-close group of the volume stock type, on the secondary axes
        internal void cdd()
        {
            cda();
        }

        // the open-high-low-close group of the volume stock type, on the secondary axes
        internal void cde()
        {
            cdb();
        }

        #endregion

        #region Reading and writing

        // reads the block that starts with the ChartFormat record at pos; pos ends just past its End
        internal void Parse(IList<BiffRecordRaw> records, ref int pos)
        {
            if (records == null)
                throw new ArgumentNullException("records");
            records[pos].CheckTypeCode(TBIFFRecord.ChartChartFormat);
            m_chartFormat = (ChartChartFormatRecord)records[pos];
            pos++;
            records[pos].CheckTypeCode(TBIFFRecord.Begin);
            pos++;
            m_typeRecord = records[pos];
            pos++;
            m_otherRecords.Clear();
            m_lines.Clear();
            m_lineFormats.Clear();
            bool firstBar = true;
            int place = 0;
            while (records[pos].TypeCode != TBIFFRecord.End)
            {
                BiffRecordRaw record = records[pos];
                TBIFFRecord code = record.TypeCode;
                if (place == 0 && (code == TBIFFRecord.ChartSeriesList || code == TBIFFRecord.Chart3D || code == TBIFFRecord.ChartLegend
                    || code == TBIFFRecord.ChartDropBar || code == TBIFFRecord.ChartChartLine))
                    place = 1;
                switch (code)
                {
                    case TBIFFRecord.ChartSeriesList:
                        m_seriesList = (SeriesIndexRecord)record;
                        pos++;
                        break;
                    case TBIFFRecord.Chart3D:
                        m_chart3D = (Chart3DRecord)record;
                        pos++;
                        break;
                    case TBIFFRecord.ChartLegend:
                        int end = BiffRecordRaw.SkipBeginEndBlock(records, pos + 1);
                        XlsChart chart = (XlsChart)FindParent(typeof(XlsChart), true);
                        if (chart != null)
                            chart.ReadLegend(records, ref pos);
                        pos = end;
                        break;
                    case TBIFFRecord.ChartDropBar:
                        XlsChartDropBar dropBar = new MellaRio.Charts.ChartDropBar(ReservedHandle, this);
                        dropBar.Parse(records, ref pos);
                        if (firstBar)
                            m_firstDropBar = dropBar;
                        else
                            m_secondDropBar = dropBar;
                        firstBar = false;
                        break;
                    case TBIFFRecord.ChartChartLine:
                        m_lines.Add((ChartLineRecord)record);
                        pos++;
                        m_lineFormats.Add(new MellaRio.Charts.ChartBorder(ReservedHandle, this, (ChartBorderRecord)records[pos]));
                        pos++;
                        break;
                    case TBIFFRecord.ChartDataFormat:
                        m_dataFormat = new MellaRio.Charts.ChartSerieDataFormat((ExcelObjectFactory)ReservedHandle, this);
                        pos = m_dataFormat.Parse(records, pos);
                        place = 2;
                        break;
                    case TBIFFRecord.Begin:
                        int blockEnd = BiffRecordRaw.SkipBeginEndBlock(records, pos);
                        for (; pos < blockEnd; pos++)
                            m_otherRecords.Add(new KeyValuePair<int, BiffRecordRaw>(place, records[pos]));
                        break;
                    default:
                        m_otherRecords.Add(new KeyValuePair<int, BiffRecordRaw>(place, record));
                        pos++;
                        break;
                }
            }
            pos++;
        }

        // writes the block in the order MS-XLS gives it
        internal void Serialize(RecordArrayList records)
        {
            records.Add((IRecordStorage)m_chartFormat.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
            records.Add((IRecordStorage)m_typeRecord.Clone());
            AddOtherRecords(records, 0);
            if (m_seriesList != null)
                records.Add((IRecordStorage)m_seriesList.Clone());
            if (m_chart3D != null)
                records.Add((IRecordStorage)m_chart3D.Clone());
            XlsChartFormatCollection formats = Parent as XlsChartFormatCollection;
            if (IsPrimaryAxis && formats != null && formats.IsFirst(this))
            {
                XlsChart chart = (XlsChart)FindParent(typeof(XlsChart), true);
                if (chart != null)
                    chart.SerializeLegend(records);
            }
            if (m_firstDropBar != null)
            {
                m_firstDropBar.Serialize(records);
                m_secondDropBar.Serialize(records);
            }
            for (int i = 0; i < m_lines.Count; i++)
            {
                records.Add((IRecordStorage)m_lines[i].Clone());
                m_lineFormats[i].Serialize(records);
            }
            AddOtherRecords(records, 1);
            if (m_dataFormat != null)
                m_dataFormat.__n5feceb66ffc86f38d952786c(records);
            AddOtherRecords(records, 2);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
        }

        private void AddOtherRecords(RecordArrayList records, int place)
        {
            foreach (KeyValuePair<int, BiffRecordRaw> pair in m_otherRecords)
            {
                if (pair.Key == place)
                    records.Add((IRecordStorage)pair.Value.Clone());
            }
        }

        internal void SetParentCollection(XlsChartFormatCollection formats)
        {
            SetParent(formats);
        }

        internal XlsChartFormat Clone(object parent)
        {
            XlsChartFormat result = (XlsChartFormat)MemberwiseClone();
            result.SetParent(parent);
            result.m_chartFormat = (ChartChartFormatRecord)m_chartFormat.Clone();
            result.m_typeRecord = (BiffRecordRaw)m_typeRecord.Clone();
            result.m_seriesList = (SeriesIndexRecord)m_seriesList?.Clone();
            result.m_chart3D = (Chart3DRecord)m_chart3D?.Clone();
            result.m_firstDropBar = m_firstDropBar?.Clone(result);
            result.m_secondDropBar = m_secondDropBar?.Clone(result);
            result.m_lines = m_lines.ConvertAll(line => (ChartLineRecord)line.Clone());
            result.m_lineFormats = m_lineFormats.ConvertAll(border => border.Clone(result));
            result.m_otherRecords = m_otherRecords.ConvertAll(pair => new KeyValuePair<int, BiffRecordRaw>(pair.Key, (BiffRecordRaw)pair.Value.Clone()));
            result.m_dataFormat = m_dataFormat?.Clone(result);
            return result;
        }

        #endregion
    }

    // the chart groups of one axis group, by drawing order (icrt)
    public class XlsChartFormatCollection : XlsObject, IEnumerable<XlsChartFormat>
    {
        private SortedList<int, XlsChartFormat> m_formats = new SortedList<int, XlsChartFormat>();

        internal XlsChartFormatCollection(IApplicationContext application, object parent, bool isPrimary)
            : base(application, parent)
        {
            IsPrimary = isPrimary;
        }

        internal bool IsPrimary { get; set; }

        internal void SetParentObject(object parent)
        {
            SetParent(parent);
        }

        public int Count
        {
            get { return m_formats.Count; }
        }

        // the group of drawing order index
        public XlsChartFormat this[int index]
        {
            get { return m_formats[index]; }
        }

        public bool ContainsIndex(int index)
        {
            return m_formats.ContainsKey(index);
        }

        // a single group whose order is not the first: it belongs to the other axis group
        public bool NeedSecondaryAxis
        {
            get { return m_formats.Count > 0 && !m_formats.ContainsKey(0); }
        }

        internal bool IsFirst(XlsChartFormat format)
        {
            return m_formats.Count > 0 && m_formats.Values[0] == format;
        }

        public void Add(XlsChartFormat format)
        {
            Add(format, false);
        }

        // adds the group under its drawing order; with canReplace a group of the same order gives way to it
        public void Add(XlsChartFormat format, bool canReplace)
        {
            if (format == null)
                throw new ArgumentNullException("format");
            int order = format.DrawingZOrder;
            if (m_formats.ContainsKey(order) && !canReplace)
                throw new ArgumentException("format");
            m_formats[order] = format;
            format.SetParentCollection(this);
        }

        public bool Remove(XlsChartFormat format)
        {
            int index = m_formats.IndexOfValue(format);
            if (index < 0)
                return false;
            m_formats.RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            m_formats.Clear();
        }

        internal void SerializeDataToList(RecordArrayList records)
        {
            foreach (XlsChartFormat format in m_formats.Values)
                format.Serialize(records);
        }

        internal XlsChartFormatCollection Clone(object parent)
        {
            XlsChartFormatCollection result = (XlsChartFormatCollection)MemberwiseClone();
            result.SetParent(parent);
            result.m_formats = new SortedList<int, XlsChartFormat>();
            foreach (KeyValuePair<int, XlsChartFormat> pair in m_formats)
                result.m_formats.Add(pair.Key, pair.Value.Clone(result));
            return result;
        }

        public IEnumerator<XlsChartFormat> GetEnumerator()
        {
            return m_formats.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    // the chart groups of a chart: those on the primary and those on the secondary axes
    public class ChartDefaultFormatsCollection : XlsObject
    {
        private XlsChartFormatCollection m_primary;
        private XlsChartFormatCollection m_secondary;

        internal ChartDefaultFormatsCollection(IApplicationContext application, ChartAxesGroup primary, ChartAxesGroup secondary)
            : base(application, primary)
        {
            m_primary = new XlsChartFormatCollection(application, primary, true);
            m_secondary = new XlsChartFormatCollection(application, secondary, false);
        }

        public XlsChartFormatCollection PrimaryFormats
        {
            get { return m_primary; }
        }

        public XlsChartFormatCollection SecondaryFormats
        {
            get { return m_secondary; }
        }

        public void Remove(XlsChartFormat format)
        {
            if (!m_primary.Remove(format))
                m_secondary.Remove(format);
        }

        public void Clear()
        {
            m_primary.Clear();
            m_secondary.Clear();
        }

        // the primary groups go to the secondary axes and the other way round
        public void ChangeCollections()
        {
            XlsChartFormatCollection primary = m_primary;
            object primaryParent = primary.Parent;
            m_primary = m_secondary;
            m_secondary = primary;
            m_secondary.SetParentObject(m_primary.Parent);
            m_primary.SetParentObject(primaryParent);
            m_primary.IsPrimary = true;
            m_secondary.IsPrimary = false;
        }

        // a serie moves its group to the other axes: alone in it, the group itself goes over keeping its order; shared, a copy
        // of it goes over under newOrder (the order the serie takes)
        internal void ChangeShallowAxis(bool toPrimary, int order, bool copy, int newOrder)
        {
            XlsChartFormatCollection from = toPrimary ? m_secondary : m_primary;
            XlsChartFormatCollection to = toPrimary ? m_primary : m_secondary;
            if (!toPrimary && to.Count == 0)
                ((ChartAxesGroup)to.Parent).InitializeAxes(true);
            XlsChartFormat format = from[order];
            if (copy)
            {
                XlsChartFormat clone = format.Clone(to);
                clone.DrawingZOrder = newOrder;
                to.Add(clone);
                return;
            }
            from.Remove(format);
            to.Add(format);
        }

        // the chart type of the chart: that of its series when they agree, a combination chart otherwise
        public ExcelChartType DetectChartType(IEnumerable series)
        {
            ExcelChartType result = ExcelChartType.ColumnClustered;
            bool first = true;
            foreach (object item in series)
            {
                XlsChartSerie serie = item as XlsChartSerie;
                if (serie == null)
                    continue;
                if (first)
                {
                    result = serie.SerieType;
                    first = false;
                }
                else if (serie.SerieType != result)
                {
                    return ExcelChartType.CombinationChart;
                }
            }
            return result;
        }

        // the group a series changing to type is drawn in: a group of that type on its axes, or a new one
        internal XlsChartFormat cjt(ExcelChartType type, ExcelChartType serieType, IApplicationContext application, XlsChart chart, XlsChartSerie serie)
        {
            XlsChartFormatCollection formats = serie.UsePrimaryAxis ? m_primary : m_secondary;
            TBIFFRecord recordType = XlsChartFormat.GetGroupRecordType(type);
            foreach (XlsChartFormat format in formats)
            {
                if (format.FormatRecordType == recordType)
                {
                    format.ccw(type, false);
                    return format;
                }
            }
            XlsChartFormat result = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)application, formats);
            result.ccw(type, false);
            int order = 0;
            while (m_primary.ContainsIndex(order) || m_secondary.ContainsIndex(order))
                order++;
            result.DrawingZOrder = order;
            formats.Add(result);
            return result;
        }

        internal ChartDefaultFormatsCollection CloneForPrimary(ChartAxesGroup parent)
        {
            ChartDefaultFormatsCollection result = (ChartDefaultFormatsCollection)MemberwiseClone();
            result.SetParent(parent);
            result.m_primary = m_primary.Clone(parent);
            result.m_secondary = new XlsChartFormatCollection(ReservedHandle, null, false);
            return result;
        }

        internal void CloneForSecondary(ChartDefaultFormatsCollection target, ChartAxesGroup parent)
        {
            target.m_secondary = m_secondary.Clone(parent);
        }
    }

    // the up and down bars of a line group (MS-XLS DROPBAR: DropBar Begin LineFormat AreaFormat [GELFRAME] [SHAPEPROPS] End)
    public partial class XlsChartDropBar : XlsObject, IChartDropBar
    {
        private ChartDropBarRecord m_record;
        private XlsChartBorder m_border;
        private XlsChartInterior m_interior;
        private MellaRio.ChartShadow m_shadow;
        private MellaRio.Format3D m_format3D;
        private List<BiffRecordRaw> m_otherRecords = new List<BiffRecordRaw>();

        internal XlsChartDropBar(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_record = (ChartDropBarRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartDropBar);
            m_record.GapWidth = 150;
            m_border = new MellaRio.Charts.ChartBorder(application, this);
            m_interior = new MellaRio.Charts.ChartInterior(application, this);
        }

        public int GapWidth
        {
            get { return m_record.GapWidth; }
            set { m_record.GapWidth = (ushort)value; }
        }

        public bool HasInterior
        {
            get { return m_interior != null; }
        }

        public XlsChartInterior Interior
        {
            get { return m_interior; }
        }

        public bool HasLineProperties
        {
            get { return m_border != null; }
        }

        public XlsChartBorder LineProperties
        {
            get { return m_border; }
        }

        // the DROPBAR block holds no 3-D format: only an xlsx spPr (sp3d/scene3d) gives one
        public bool HasFormat3D
        {
            get { return m_format3D != null; }
        }

        // the shadow of the bars (xlsx a:effectLst)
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

        internal void Parse(IList<BiffRecordRaw> records, ref int pos)
        {
            records[pos].CheckTypeCode(TBIFFRecord.ChartDropBar);
            m_record = (ChartDropBarRecord)records[pos];
            pos++;
            records[pos].CheckTypeCode(TBIFFRecord.Begin);
            pos++;
            m_otherRecords.Clear();
            int depth = 1;
            while (true)
            {
                BiffRecordRaw record = records[pos++];
                if (record.TypeCode == TBIFFRecord.Begin)
                    depth++;
                else if (record.TypeCode == TBIFFRecord.End && --depth == 0)
                    break;
                if (depth == 1 && record.TypeCode == TBIFFRecord.ChartLineFormat)
                    m_border = new MellaRio.Charts.ChartBorder(ReservedHandle, this, (ChartBorderRecord)record);
                else if (depth == 1 && record.TypeCode == TBIFFRecord.ChartAreaFormat)
                    m_interior = new XlsChartInterior(ReservedHandle, this, (AreaFormatRecord)record);
                else
                    m_otherRecords.Add(record);
            }
        }

        internal void Serialize(RecordArrayList records)
        {
            records.Add((IRecordStorage)m_record.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
            m_border.Serialize(records);
            m_interior.Serialize(records);
            foreach (BiffRecordRaw record in m_otherRecords)
                records.Add((IRecordStorage)record.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
        }

        internal XlsChartDropBar Clone(object parent)
        {
            XlsChartDropBar result = (XlsChartDropBar)MemberwiseClone();
            result.SetParent(parent);
            result.m_record = (ChartDropBarRecord)m_record.Clone();
            result.m_border = m_border.Clone(result);
            result.m_interior = m_interior.Clone(result);
            result.m_fill = m_fill?.Clone(result);
            if (m_shadow != null)
                result.m_shadow = m_shadow.Clone(result);
            if (m_format3D != null)
                result.m_format3D = m_format3D.Clone(result);
            result.m_otherRecords = m_otherRecords.ConvertAll(record => (BiffRecordRaw)record.Clone());
            return result;
        }
    }
}

namespace MellaRio.Core
{
    public interface IChartDropBar : IChartFillBorder
    {
        int GapWidth { get; set; }
    }
}

namespace MellaRio.Charts
{
    public class ChartDropBar : MellaRio.Core.Spreadsheet.Charts.XlsChartDropBar
    {
        internal ChartDropBar(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }
    }
}
