// Written from its callers: the format of a chart series or of one of its points, the SS block of MS-XLS 2.4.74 ff.
// (DataFormat Begin [Chart3DBarShape] [LineFormat AreaFormat PieFormat] [SerFmt] [GELFRAME] [MarkerFormat] ... End).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartSerieDataFormat : XlsObject, IChartSerieDataFormat, IChartFillBorder
    {
        private ChartDataFormatRecord2 m_dataFormat;
        private ChartDataFormatRecord m_3DDataFormat;
        private ChartPieFormatRecord m_pieFormat;
        private ChartSeriesFormat m_serieFormat;
        private ChartMarkerFormat2 m_markerFormat;
        private XlsChartBorder m_border;
        private XlsChartInterior m_interior;
        private ChartShadow m_shadow;
        private Format3D m_3DFormat;
        private OColor m_markerForeColor;
        private OColor m_markerBackColor;
        // the records of the block this class does not model (GELFRAME, AttachedLabel, ...), as read
        private List<BiffRecordRaw> m_otherRecords = new List<BiffRecordRaw>();

        internal XlsChartSerieDataFormat(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {
            m_dataFormat = (ChartDataFormatRecord2)RecordFactory.CreateRecord(TBIFFRecord.ChartDataFormat);
            UpdateSerieIndex();
        }

        internal ChartDataFormatRecord2 DataFormat
        {
            get { return m_dataFormat; }
        }

        internal new void SetParent(object parent)
        {
            base.SetParent(parent);
            UpdateSerieIndex();
        }

        public XlsChartSerie ParentSerie
        {
            get { return (XlsChartSerie)FindParent(typeof(XlsChartSerie), true); }
        }

        public XlsChart ParentXlsChart
        {
            get { return (XlsChart)FindParent(typeof(XlsChart), true); }
        }

        // the options of the chart group the series is drawn in
        public IChartFormat Options
        {
            get { return ParentSerie.GetCommonSerieFormat(); }
        }

        internal ChartMarkerFormat2 MarkerFormat
        {
            get
            {
                if (m_markerFormat == null)
                {
                    m_markerFormat = (ChartMarkerFormat2)RecordFactory.CreateRecord(TBIFFRecord.ChartMarkerFormat);
                    m_markerFormat.SetIsAutoMarker(true);
                }
                return m_markerFormat;
            }
        }

        public bool IsMarker
        {
            get { return m_markerFormat != null && (m_markerFormat.IsAutoMarker || m_markerFormat.MarkerType != ChartMarkerType.None); }
        }

        public ChartMarkerType MarkerStyle
        {
            get { return m_markerFormat == null ? ChartMarkerType.None : m_markerFormat.MarkerType; }
            set
            {
                MarkerFormat.SetMarkerType(value);
                m_markerFormat.SetIsAutoMarker(false);
            }
        }

        // in points; MarkerFormat miSize is in twips
        public int MarkerSize
        {
            get { return m_markerFormat == null ? 0 : m_markerFormat.MarkerSize / 20; }
            set
            {
                MarkerFormat.SetMarkerSize(value * 20);
                m_markerFormat.SetIsAutoMarker(false);
            }
        }

        // MarkerFormat rgbFore: the color of the marker's border
        public Color MarkerForegroundColor
        {
            get { return FromLongRgb(m_markerFormat == null ? 0 : m_markerFormat.ForeColor); }
            set { MarkerFormat.ForeColor = ToLongRgb(value); }
        }

        // MarkerFormat rgbBack: the color of the marker's inside
        public Color MarkerBackgroundColor
        {
            get { return FromLongRgb(m_markerFormat == null ? 0 : m_markerFormat.BackColor); }
            set { MarkerFormat.BackColor = ToLongRgb(value); }
        }

        internal OColor MarkerForeColorObject
        {
            get
            {
                if (m_markerForeColor == null)
                    m_markerForeColor = new OColor(MarkerForegroundColor);
                return m_markerForeColor;
            }
        }

        internal OColor MarkerBackColorObject
        {
            get
            {
                if (m_markerBackColor == null)
                    m_markerBackColor = new OColor(MarkerBackgroundColor);
                return m_markerBackColor;
            }
        }

        // the alpha of the marker colors as the xlsx reader gives it (1: opaque)
        internal double MarkerTransparencyValue { get; set; } = 1d;

        // the gradient fill of the marker as the xlsx reader gives it
        internal MellaRio.Core.Spreadsheet.Shapes.GradientStops MarkerGradient { get; set; }

        // the xlsx c:marker/c:spPr/a:ln and a:effectLst as read, written back unchanged
        internal Stream MarkerLineStream { get; set; }

        internal Stream EffectListStream { get; set; }

        private static Color FromLongRgb(int value)
        {
            return Color.FromArgb(value & 0xFF, (value >> 8) & 0xFF, (value >> 16) & 0xFF);
        }

        private static int ToLongRgb(Color color)
        {
            return color.R | (color.G << 8) | (color.B << 16);
        }

        internal ChartPieFormatRecord PieFormat
        {
            get
            {
                if (m_pieFormat == null)
                    m_pieFormat = (ChartPieFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartPieFormat);
                return m_pieFormat;
            }
        }

        internal ChartPieFormatRecord PieFormatOrNull
        {
            get { return m_pieFormat; }
        }

        // PieFormat pcExplode: the distance of a pie slice from the centre, in percent of the radius
        public int Percent
        {
            get { return m_pieFormat == null ? 0 : m_pieFormat.GetFormatIndex(); }
            set { PieFormat.SetFormatIndex((ushort)value); }
        }

        // the xlsx c:dPt carried an explosion of its own
        internal bool Has_dPtPieExplosion { get; set; }

        internal ChartSeriesFormat SerieFormat
        {
            get
            {
                if (m_serieFormat == null)
                    m_serieFormat = (ChartSeriesFormat)RecordFactory.CreateRecord(TBIFFRecord.ChartSerFmt);
                return m_serieFormat;
            }
        }

        internal ChartSeriesFormat SerieFormatOrNull
        {
            get { return m_serieFormat; }
        }

        // SerFmt fSmoothedLine
        public bool IsSmoothed
        {
            get { return m_serieFormat != null && m_serieFormat.FlagOne; }
            set { SerieFormat.FlagOne = value; }
        }

        public bool IsSmoothedLine
        {
            get { return IsSmoothed; }
            set { IsSmoothed = value; }
        }

        // SerFmt f3DBubbles
        public bool Is3DBubbles
        {
            get { return m_serieFormat != null && m_serieFormat.FlagTwo; }
            set { SerieFormat.FlagTwo = value; }
        }

        internal ChartDataFormatRecord Serie3DDataFormat
        {
            get
            {
                if (m_3DDataFormat == null)
                    m_3DDataFormat = (ChartDataFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.Chart3DDataFormat);
                return m_3DDataFormat;
            }
        }

        internal ChartDataFormatRecord Serie3DdDataFormatOrNull
        {
            get { return m_3DDataFormat; }
        }

        // Chart3DBarShape riser and taper
        public BaseFormatType BarType
        {
            get { return Serie3DDataFormat.BaseFormat; }
            set { Serie3DDataFormat.BaseFormat = value; }
        }

        public TopFormatType BarTopType
        {
            get { return Serie3DDataFormat.TopFormat; }
            set { Serie3DDataFormat.TopFormat = value; }
        }

        public XlsChartBorder LineProperties
        {
            get
            {
                if (m_border == null)
                    m_border = new MellaRio.Charts.ChartBorder(ReservedHandle, this);
                return m_border;
            }
        }

        public XlsChartInterior AreaProperties
        {
            get
            {
                if (m_interior == null)
                    m_interior = new MellaRio.Charts.ChartInterior(ReservedHandle, this);
                return m_interior;
            }
        }

        public XlsChartInterior Interior
        {
            get { return AreaProperties; }
        }

        // a LineFormat of its own, made or read
        public bool HasBorder
        {
            get { return m_border != null; }
        }

        // every SS block may carry a LineFormat (MS-XLS 2.4.74 ff.)
        public bool IsBorderSupported
        {
            get { return true; }
        }

        // a line of its own that is drawn
        public bool HasBorderLine
        {
            get { return m_border != null && m_border.Pattern != ChartLinePatternType.None; }
        }

        public bool HasLineProperties
        {
            get { return HasBorder; }
            set
            {
                if (value)
                    _ = LineProperties;
                else
                    m_border = null;
            }
        }

        public bool HasInterior
        {
            get { return m_interior != null; }
            set
            {
                if (value)
                    _ = AreaProperties;
                else
                    m_interior = null;
            }
        }

        public ChartShadow Shadow
        {
            get
            {
                if (m_shadow == null)
                    m_shadow = new ChartShadow(ReservedHandle, this);
                return m_shadow;
            }
        }

        public Format3D Format3D
        {
            get
            {
                if (m_3DFormat == null)
                    m_3DFormat = new Format3D(ReservedHandle, this);
                return m_3DFormat;
            }
        }

        // a 3-D format is given only by an xlsx spPr (sp3d/scene3d)
        public bool HasFormat3D
        {
            get { return m_3DFormat != null; }
        }

        // the series is of a type that draws markers (the 2-D line, scatter, unfilled radar and stock types)
        public bool IsMarkerSupported
        {
            get
            {
                switch (ParentSerie.SerieType)
                {
                    case ExcelChartType.Line:
                    case ExcelChartType.LineStacked:
                    case ExcelChartType.Line100PercentStacked:
                    case ExcelChartType.LineMarkers:
                    case ExcelChartType.LineMarkersStacked:
                    case ExcelChartType.LineMarkers100PercentStacked:
                    case ExcelChartType.ScatterMarkers:
                    case ExcelChartType.ScatterSmoothedLineMarkers:
                    case ExcelChartType.ScatterSmoothedLine:
                    case ExcelChartType.ScatterLineMarkers:
                    case ExcelChartType.ScatterLine:
                    case ExcelChartType.Radar:
                    case ExcelChartType.RadarMarkers:
                    case ExcelChartType.StockHighLowClose:
                    case ExcelChartType.StockOpenHighLowClose:
                    case ExcelChartType.StockVolumeHighLowClose:
                    case ExcelChartType.StockVolumeOpenHighLowClose:
                        return true;
                    default:
                        return false;
                }
            }
        }

        // markers on or off as the chart type names them: automatic markers, or none
        private void SetMarkers(bool show)
        {
            MarkerFormat.SetIsAutoMarker(show);
            if (!show)
                m_markerFormat.SetMarkerType(ChartMarkerType.None);
        }

        internal void ChangeLineDataFormat(ExcelChartType type)
        {
            SetMarkers(type == ExcelChartType.LineMarkers || type == ExcelChartType.LineMarkersStacked
                || type == ExcelChartType.LineMarkers100PercentStacked);
        }

        internal void ChangeRadarDataFormat(ExcelChartType type)
        {
            SetMarkers(type == ExcelChartType.RadarMarkers);
        }

        internal void ChangeScatterDataFormat(ExcelChartType type)
        {
            SetMarkers(type == ExcelChartType.ScatterMarkers || type == ExcelChartType.ScatterLineMarkers
                || type == ExcelChartType.ScatterSmoothedLineMarkers);
            IsSmoothed = type == ExcelChartType.ScatterSmoothedLine || type == ExcelChartType.ScatterSmoothedLineMarkers;
            LineProperties.Pattern = type == ExcelChartType.ScatterMarkers ? ChartLinePatternType.None : ChartLinePatternType.Solid;
        }

        // the format holds anything of its own besides the DataFormat record
        internal bool IsFormatted
        {
            get
            {
                return m_border != null || m_interior != null || m_pieFormat != null || m_serieFormat != null
                    || m_markerFormat != null || m_3DDataFormat != null || m_otherRecords.Count > 0;
            }
        }

        // DataFormat yi and iss: the index of the series the format belongs to
        internal void UpdateSerieIndex()
        {
            XlsChartSerie serie = ParentSerie;
            if (serie == null)
                return;
            m_dataFormat.SetSeriesIndex((ushort)serie.Index);
            m_dataFormat.SetSeriesNumber((ushort)serie.Index);
        }

        // reads the block that starts with the DataFormat record at iIndex; returns the index after its End
        internal int Parse(IList<BiffRecordRaw> arrRecords, int iIndex)
        {
            if (arrRecords == null)
                throw new ArgumentNullException("arrRecords");
            BiffRecordRaw record = arrRecords[iIndex];
            record.CheckTypeCode(TBIFFRecord.ChartDataFormat);
            m_dataFormat = (ChartDataFormatRecord2)record;
            iIndex++;
            arrRecords[iIndex].CheckTypeCode(TBIFFRecord.Begin);
            iIndex++;
            m_otherRecords.Clear();
            int depth = 1;
            while (true)
            {
                record = arrRecords[iIndex++];
                if (record.TypeCode == TBIFFRecord.Begin)
                    depth++;
                else if (record.TypeCode == TBIFFRecord.End && --depth == 0)
                    break;
                if (depth > 1)
                {
                    m_otherRecords.Add(record);
                    continue;
                }
                switch (record.TypeCode)
                {
                    case TBIFFRecord.Chart3DDataFormat:
                        m_3DDataFormat = (ChartDataFormatRecord)record;
                        break;
                    case TBIFFRecord.ChartLineFormat:
                        m_border = new MellaRio.Charts.ChartBorder(ReservedHandle, this, (ChartBorderRecord)record);
                        break;
                    case TBIFFRecord.ChartAreaFormat:
                        m_interior = new XlsChartInterior(ReservedHandle, this, (AreaFormatRecord)record);
                        break;
                    case TBIFFRecord.ChartPieFormat:
                        m_pieFormat = (ChartPieFormatRecord)record;
                        break;
                    case TBIFFRecord.ChartSerFmt:
                        m_serieFormat = (ChartSeriesFormat)record;
                        break;
                    case TBIFFRecord.ChartMarkerFormat:
                        m_markerFormat = (ChartMarkerFormat2)record;
                        break;
                    default:
                        m_otherRecords.Add(record);
                        break;
                }
            }
            return iIndex;
        }

        // writes the block in the order MS-XLS gives it; the records not modelled go back where they were read
        internal void __n5feceb66ffc86f38d952786c(RecordArrayList records)
        {
            UpdateSerieIndex();
            records.Add((IRecordStorage)m_dataFormat.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
            if (m_3DDataFormat != null)
                records.Add((IRecordStorage)m_3DDataFormat.Clone());
            if (m_border != null)
                m_border.Serialize(records);
            if (m_interior != null)
                m_interior.Serialize(records);
            if (m_pieFormat != null)
                records.Add((IRecordStorage)m_pieFormat.Clone());
            if (m_serieFormat != null)
                records.Add((IRecordStorage)m_serieFormat.Clone());
            AddOtherRecords(records, true);
            if (m_markerFormat != null)
                records.Add((IRecordStorage)m_markerFormat.Clone());
            AddOtherRecords(records, false);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
        }

        // GELFRAME and its Continue records come before MarkerFormat, the rest after it
        private void AddOtherRecords(RecordArrayList records, bool gelFrame)
        {
            bool current = false;
            foreach (BiffRecordRaw record in m_otherRecords)
            {
                if (record.TypeCode == TBIFFRecord.ChartGelFrame)
                    current = true;
                else if (record.TypeCode != TBIFFRecord.Continue)
                    current = false;
                if (current == gelFrame)
                    records.Add((IRecordStorage)record.Clone());
            }
        }

        internal XlsChartSerieDataFormat Clone(object parent)
        {
            XlsChartSerieDataFormat result = (XlsChartSerieDataFormat)MemberwiseClone();
            result.SetParent(parent);
            result.m_dataFormat = (ChartDataFormatRecord2)m_dataFormat.Clone();
            result.m_3DDataFormat = (ChartDataFormatRecord)m_3DDataFormat?.Clone();
            result.m_pieFormat = (ChartPieFormatRecord)m_pieFormat?.Clone();
            result.m_serieFormat = (ChartSeriesFormat)m_serieFormat?.Clone();
            result.m_markerFormat = (ChartMarkerFormat2)m_markerFormat?.Clone();
            result.m_markerForeColor = m_markerForeColor?.Clone();
            result.m_markerBackColor = m_markerBackColor?.Clone();
            result.m_otherRecords = m_otherRecords.ConvertAll(record => (BiffRecordRaw)record.Clone());
            result.m_border = m_border?.Clone(result);
            result.m_interior = m_interior?.Clone(result);
            result.m_fill = m_fill?.Clone(result);
            // the shadow and 3-D format objects are made anew for the copy on first use
            result.m_shadow = null;
            result.m_3DFormat = null;
            return result;
        }
    }
}
