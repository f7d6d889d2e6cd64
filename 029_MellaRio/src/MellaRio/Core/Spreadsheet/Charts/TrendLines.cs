// Written from its callers (XlsChart, XlsChartSerie, XlsChartSeries, ChartLegendEntriesColl, the chart xlsx reader and writers): the
// trend lines of a chart serie. In the .xls chart substream each trend line is a series of its own (MS-XLS SERIESFORMAT with
// SerParent and SerAuxTrend, 2.4.251), numbered after the real series; its label is an ATTACHEDLABEL linked to that number.
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    // the trend lines of one serie
    public class ChartSerieFontSettings : XlsObject, IChartTrendLines
    {
        private List<TrendLineWriter> m_lines = new List<TrendLineWriter>();

        internal ChartSerieFontSettings(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public int Count
        {
            get { return m_lines.Count; }
        }

        public IChartTrendLine this[int index]
        {
            get { return m_lines[index]; }
        }

        internal IList<TrendLineWriter> Lines
        {
            get { return m_lines; }
        }

        public IChartTrendLine Add()
        {
            TrendLineWriter line = new TrendLineWriter(ReservedHandle, this);
            m_lines.Add(line);
            return line;
        }

        // a trend line of the given type (011: Series[0].TrendLines.Add(TrendLineType.Linear))
        public IChartTrendLine Add(TrendLineType type)
        {
            IChartTrendLine line = Add();
            line.Type = type;
            return line;
        }

        // a trend line read from the chart substream
        internal void SetLegendEntryWriter(TrendLineWriter line)
        {
            if (line == null)
                throw new ArgumentNullException("line");
            m_lines.Add(line);
        }

        public void Clear()
        {
            m_lines.Clear();
        }

        // trend lines link no cells: they hold no name references
        internal void FillTokenFlags(bool[] flags)
        {
        }

        internal void ApplyTokenIndexes(int[] indexes)
        {
        }

        // the SERIESFORMAT block of each trend line; their labels go to the series' TrendLabels
        internal void Serialize(IList<IRecordStorage> records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            XlsChartSerie serie = (XlsChartSerie)FindParent(typeof(XlsChartSerie), true);
            foreach (TrendLineWriter line in m_lines)
                line.Serialize(records, serie);
        }

        internal ChartSerieFontSettings Clone(object parent, Dictionary<int, int> fontIndexes, Dictionary<string, string> newNames)
        {
            ChartSerieFontSettings result = (ChartSerieFontSettings)MemberwiseClone();
            result.SetParent(parent);
            result.m_lines = new List<TrendLineWriter>();
            foreach (TrendLineWriter line in m_lines)
                result.m_lines.Add(line.Clone(result, fontIndexes, newNames));
            return result;
        }
    }

    // one trend line: the SerAuxTrend values, the line format of its series and its label
    public class TrendLineWriter : XlsObject, IChartTrendLine
    {
        // SerAuxTrend: regt (1), ordUser (1), numIntercept (8), fEquation (1), fRSquared (1), numForecast (8), numBackcast (8)
        private const int TrendRecordSize = 28;
        // regt values (MS-XLS 2.4.251); a polynomial of order 1 is the linear trend line
        private const byte RegtPolynomial = 0;
        private const byte RegtExponential = 1;
        private const byte RegtLogarithmic = 2;
        private const byte RegtPower = 3;
        private const byte RegtMovingAverage = 4;

        private TrendLineType m_type = TrendLineType.Linear;
        private int m_order = 2;
        private double m_intercept = double.NaN;
        private bool m_displayEquation;
        private bool m_displayRSquared;
        private double m_forward;
        private double m_backward;
        private string m_name;
        private XlsChartBorder m_border;
        private XlsChartTextArea m_label;
        // the shadow and 3-D format of the line's xlsx spPr
        private MellaRio.ChartShadow m_shadow;
        private MellaRio.Format3D m_format3D;
        // the number of the trend line's series when read (the yi of its DataFormat), to join its label to it
        private int m_seriesIndex = -1;

        internal TrendLineWriter(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_border = new MellaRio.Charts.ChartBorder(application, this);
        }

        // reads the trend line's SERIESFORMAT block at pos (and the legend entry in it, if the chart has a legend); pos is left
        // at the End record of the block
        internal TrendLineWriter(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos, out XlsChartLegendEntry entry)
            : this(application, parent)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            entry = null;
            records[pos].CheckTypeCode(TBIFFRecord.ChartSeries);
            pos++;
            records[pos].CheckTypeCode(TBIFFRecord.Begin);
            pos++;

            int depth = 1;
            while (true)
            {
                BiffRecordRaw record = records[pos];
                TBIFFRecord type = record.TypeCode;
                if (type == TBIFFRecord.End && depth == 1)
                    break;

                if (depth == 1 && type == TBIFFRecord.ChartLegendxn)
                {
                    XlsChart chart = (XlsChart)FindParent(typeof(XlsChart), true);
                    if (chart != null && chart.HasLegend)
                    {
                        entry = new XlsChartLegendEntry(application, chart.Legend.LegendEntries, 0, records, ref pos);
                        continue;
                    }
                    if (pos + 1 < records.Count && records[pos + 1].TypeCode == TBIFFRecord.Begin)
                    {
                        pos = BiffRecordRaw.SkipBeginEndBlock(records, pos + 1);
                        continue;
                    }
                }
                else if (type == TBIFFRecord.Begin)
                    depth++;
                else if (type == TBIFFRecord.End)
                    depth--;
                else if (depth == 1 && type == TBIFFRecord.ChartSeriesText)
                    m_name = ((ChartSeriesTextRecord)record).GetText();
                else if (depth == 1 && type == TBIFFRecord.ChartDataFormat)
                    m_seriesIndex = ((ChartDataFormatRecord2)record).SeriesIndex;
                else if (depth == 2 && type == TBIFFRecord.ChartLineFormat)
                    m_border = new MellaRio.Charts.ChartBorder(application, this, (ChartBorderRecord)record);
                else if (depth == 1 && type == TBIFFRecord.ChartSerAuxTrend)
                    ParseTrendRecord(record.GetRawData());
                pos++;
            }
        }

        #region Properties

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public bool NameIsAuto
        {
            get { return m_name == null; }
        }

        public IChartBorder Border
        {
            get { return m_border; }
        }

        internal MellaRio.ChartShadow GetShadow()
        {
            if (m_shadow == null)
                m_shadow = new MellaRio.ChartShadow(ReservedHandle, this);
            return m_shadow;
        }

        internal MellaRio.Format3D GetFormat3D()
        {
            if (m_format3D == null)
                m_format3D = new MellaRio.Format3D(ReservedHandle, this);
            return m_format3D;
        }

        public TrendLineType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        // the order of a polynomial, the period of a moving average
        public int Order
        {
            get { return m_order; }
            set { m_order = value; }
        }

        public double Forward
        {
            get { return m_forward; }
            set { m_forward = value; }
        }

        public double Backward
        {
            get { return m_backward; }
            set { m_backward = value; }
        }

        public double Intercept
        {
            get { return m_intercept; }
            set { m_intercept = value; }
        }

        public bool InterceptIsAuto
        {
            get { return double.IsNaN(m_intercept); }
        }

        public bool DisplayEquation
        {
            get { return m_displayEquation; }
            set { m_displayEquation = value; }
        }

        public bool DisplayRSquared
        {
            get { return m_displayRSquared; }
            set { m_displayRSquared = value; }
        }

        // the label with the equation and R-squared
        public IChartTextArea DataLabel
        {
            get
            {
                if (m_label == null)
                    m_label = new MellaRio.Charts.ChartTextArea(ReservedHandle, this, ObjectTextLinkType.DataLabel);
                return m_label;
            }
        }

        // the label as the chart readers fill it (ChartParser.ResolveErrorBarInclude ReadTrendLineName: c:trendlineLbl)
        internal XlsChartTextArea GetLabel()
        {
            return (XlsChartTextArea)DataLabel;
        }

        internal int SeriesIndex
        {
            get { return m_seriesIndex; }
        }

        internal void SetDataLabel(XlsChartTextArea label)
        {
            m_label = label;
        }

        #endregion

        #region SerAuxTrend

        private void ParseTrendRecord(byte[] data)
        {
            if (data == null || data.Length < TrendRecordSize)
                return;

            int order = data[1];
            switch (data[0])
            {
                case RegtPolynomial:
                    m_type = order <= 1 ? TrendLineType.Linear : TrendLineType.Polynomial;
                    break;
                case RegtExponential:
                    m_type = TrendLineType.Exponential;
                    break;
                case RegtLogarithmic:
                    m_type = TrendLineType.Logarithmic;
                    break;
                case RegtPower:
                    m_type = TrendLineType.Power;
                    break;
                case RegtMovingAverage:
                    m_type = TrendLineType.Moving_Average;
                    break;
            }
            if (m_type == TrendLineType.Polynomial || m_type == TrendLineType.Moving_Average)
                m_order = order;
            m_intercept = BitConverter.ToDouble(data, 2);
            m_displayEquation = data[10] != 0;
            m_displayRSquared = data[11] != 0;
            m_forward = BitConverter.ToDouble(data, 12);
            m_backward = BitConverter.ToDouble(data, 20);
        }

        private byte[] GetTrendRecordData()
        {
            byte[] data = new byte[TrendRecordSize];
            switch (m_type)
            {
                case TrendLineType.Linear:
                    data[0] = RegtPolynomial;
                    data[1] = 1;
                    break;
                case TrendLineType.Polynomial:
                    data[0] = RegtPolynomial;
                    data[1] = (byte)m_order;
                    break;
                case TrendLineType.Exponential:
                    data[0] = RegtExponential;
                    break;
                case TrendLineType.Logarithmic:
                    data[0] = RegtLogarithmic;
                    break;
                case TrendLineType.Power:
                    data[0] = RegtPower;
                    break;
                case TrendLineType.Moving_Average:
                    data[0] = RegtMovingAverage;
                    data[1] = (byte)m_order;
                    break;
            }
            // an automatic intercept is written as the NaN bit pattern
            long intercept = double.IsNaN(m_intercept) ? -1L : BitConverter.DoubleToInt64Bits(m_intercept);
            Array.Copy(BitConverter.GetBytes(intercept), 0, data, 2, 8);
            data[10] = (byte)(m_displayEquation ? 1 : 0);
            data[11] = (byte)(m_displayRSquared ? 1 : 0);
            Array.Copy(BitConverter.GetBytes(m_forward), 0, data, 12, 8);
            Array.Copy(BitConverter.GetBytes(m_backward), 0, data, 20, 8);
            return data;
        }

        #endregion

        #region Writing

        // Series Begin 4AI [SeriesText] SS SerParent SerAuxTrend End, numbered with the series' TrendErrorBarIndex
        internal void Serialize(IList<IRecordStorage> records, XlsChartSerie serie)
        {
            XlsChartSeries series = serie.ParentSeries;
            int trendIndex = series.TrendErrorBarIndex;
            series.TrendErrorBarIndex++;

            ErrorBars.AddSeriesRecord(records, 0);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));

            ChartAIRecord ai = (ChartAIRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAI);
            ai.SetLinkIndex(ChartAIRecord.LinkIndex.LinkToTitleOrText);
            ai.SetReferenceType(ChartAIRecord.ReferenceType.EnteredDirectly);
            records.Add(ai);
            if (m_name != null)
            {
                ChartSeriesTextRecord text = (ChartSeriesTextRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartSeriesText);
                text.SetText(m_name);
                records.Add(text);
            }
            foreach (ChartAIRecord.LinkIndex link in new[] { ChartAIRecord.LinkIndex.LinkToValues, ChartAIRecord.LinkIndex.LinkToCategories, ChartAIRecord.LinkIndex.LinkToBubbles })
            {
                ai = (ChartAIRecord)ai.Clone();
                ai.SetLinkIndex(link);
                ai.SetTokens(null);
                records.Add(ai);
            }

            ErrorBars.AddSeriesFormats(records, m_border, serie.Index, trendIndex, null);

            ChartSerParentRecord parent = (ChartSerParentRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartSerParent);
            parent.ParentIndex = (ushort)(serie.Index + 1);
            records.Add(parent);

            BiffRecordRaw trend = RecordFactory.CreateRecord(TBIFFRecord.ChartSerAuxTrend);
            byte[] data = GetTrendRecordData();
            trend.SetRawData(data);
            trend.Length = data.Length;
            records.Add(trend);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));

            if (m_label != null && (m_displayEquation || m_displayRSquared))
            {
                ChartObjectLinkRecord link = m_label.ObjectLink;
                if (link != null)
                {
                    link.LinkType = ObjectTextLinkType.DataLabel;
                    link.ObjectId = (ushort)trendIndex;
                }
                m_label.SerializeDataToList(series.TrendLabels);
            }
        }

        #endregion

        internal TrendLineWriter Clone(object parent, Dictionary<int, int> fontIndexes, Dictionary<string, string> newNames)
        {
            TrendLineWriter result = (TrendLineWriter)MemberwiseClone();
            result.SetParent(parent);
            result.m_border = m_border.Clone(result);
            if (m_shadow != null)
                result.m_shadow = m_shadow.Clone(result);
            if (m_format3D != null)
                result.m_format3D = m_format3D.Clone(result);
            if (m_label != null)
                result.m_label = (XlsChartTextArea)m_label.Clone(result, fontIndexes, newNames);
            return result;
        }
    }

    public partial class XlsChartSeries
    {
        // while writing: the error bar and trend line series of all series (written after them) and the trend line labels
        // (written with the other labels of the chart)
        internal RecordArrayList TrendErrorList { get; private set; } = new RecordArrayList();

        internal RecordArrayList TrendLabels { get; private set; } = new RecordArrayList();

        // a label read with a series number past the real series: the label of the trend line of that number
        internal void AssignTrendDataLabel(XlsChartTextArea label)
        {
            if (label == null)
                throw new ArgumentNullException("label");

            int index = label.ObjectLink.ObjectId;
            foreach (XlsChartSerie serie in this)
            {
                foreach (TrendLineWriter line in ((ChartSerieFontSettings)serie.TrendLines).Lines)
                {
                    if (line.SeriesIndex == index)
                    {
                        line.SetDataLabel(label);
                        return;
                    }
                }
            }
        }

        private void ResetTrendLists()
        {
            TrendErrorList = new RecordArrayList();
            TrendLabels = new RecordArrayList();
        }
    }
}

namespace MellaRio.Core
{
    public interface IChartTrendLines
    {
        int Count { get; }
        IChartTrendLine this[int index] { get; }
        IChartTrendLine Add();
        IChartTrendLine Add(TrendLineType type);
    }

    public interface IChartTrendLine
    {
        string Name { get; set; }
        bool NameIsAuto { get; }
        IChartBorder Border { get; }
        TrendLineType Type { get; set; }
        int Order { get; set; }
        double Forward { get; set; }
        double Backward { get; set; }
        double Intercept { get; set; }
        bool InterceptIsAuto { get; }
        bool DisplayEquation { get; set; }
        bool DisplayRSquared { get; set; }
        IChartTextArea DataLabel { get; }
    }
}
