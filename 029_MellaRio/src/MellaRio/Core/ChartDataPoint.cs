// Written from its callers: a chart data point (its data format and data labels), the data points of a series and the
// interfaces the callers use for them. A point's index is MS-XLS 2.4.74 DataFormat xi; 0xFFFF stands for the series' default.
using System.Collections;
using System.Collections.Generic;
using MellaRio.Charts;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Core
{
    public interface IChartDataPoint
    {
        object Parent { get; }
        bool IsDefault { get; }
        IChartDataLabels DataLabels { get; }
        IChartSerieDataFormat DataFormat { get; }
    }

    public interface IChartDataPoints : IEnumerable
    {
        IChartDataPoint this[int index] { get; }
        IChartDataPoint DefaultDataPoint { get; }
    }

    public interface IChartSerieDataFormat
    {
        IChartFormat Options { get; }
        XlsChartInterior AreaProperties { get; }
        XlsChartBorder LineProperties { get; }
        ChartShadow Shadow { get; }
        Format3D Format3D { get; }
        int Percent { get; set; }
        bool Is3DBubbles { get; set; }
        BaseFormatType BarType { get; set; }
        TopFormatType BarTopType { get; set; }
        ChartMarkerType MarkerStyle { get; set; }
        int MarkerSize { get; set; }
    }
}

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartDataPoint : XlsObject, IChartDataPoint
    {
        internal const int DefaultIndex = 0xFFFF;

        private int m_index;
        private XlsChartSerieDataFormat m_dataFormat;
        private XlsChartDataLabels m_dataLabels;

        internal XlsChartDataPoint(IApplicationContext application, object parent, int index)
            : base(application, parent)
        {
            m_index = index;
        }

        public int Index
        {
            get { return m_index; }
        }

        public bool IsDefault
        {
            get { return m_index == DefaultIndex; }
        }

        public bool HasDataLabels
        {
            get { return m_dataLabels != null; }
        }

        public IChartDataLabels DataLabels
        {
            get
            {
                if (m_dataLabels == null)
                    m_dataLabels = new MellaRio.Charts.ChartDataLabels((ExcelObjectFactory)ReservedHandle, this);
                return m_dataLabels;
            }
        }

        // the format, made on first use
        public XlsChartSerieDataFormat DataFormat
        {
            get
            {
                if (m_dataFormat == null)
                {
                    m_dataFormat = new ChartSerieDataFormat((ExcelObjectFactory)ReservedHandle, this);
                    m_dataFormat.DataFormat.SetPoint((ushort)m_index);
                }
                return m_dataFormat;
            }
        }

        IChartSerieDataFormat IChartDataPoint.DataFormat
        {
            get { return DataFormat; }
        }

        internal XlsChartSerieDataFormat DataFormatOrNull
        {
            get { return m_dataFormat; }
        }

        internal XlsChartSerieDataFormat InnerDataFormat
        {
            get { return m_dataFormat; }
            set { m_dataFormat = value; }
        }

        internal XlsChartDataPoint Clone(object parent, Dictionary<int, int> fontIndexes, Dictionary<string, string> newNames)
        {
            XlsChartDataPoint point = new XlsChartDataPoint(ReservedHandle, parent, m_index);
            if (m_dataFormat != null)
                point.m_dataFormat = m_dataFormat.Clone(point);
            if (m_dataLabels != null)
                point.m_dataLabels = m_dataLabels.Clone(point, fontIndexes, newNames);
            return point;
        }

        internal void SetDataLabels(XlsChartTextArea textArea)
        {
            ((XlsChartDataLabels)DataLabels).TextArea = textArea;
        }

        // bubble or 3-D bubble (MS-XLS 2.4.265 SerFmt fBubbles3D)
        internal void ChangeIntimateBuble(ExcelChartType type)
        {
            DataFormat.Is3DBubbles = type == ExcelChartType.Bubble3D;
        }
    }

    // the series' default point and the points given a format or labels of their own, in index order
    public class XlsChartDataPointsCollection : XlsObject, IChartDataPoints
    {
        private XlsChartDataPoint m_defaultPoint;
        private SortedDictionary<int, XlsChartDataPoint> m_points = new SortedDictionary<int, XlsChartDataPoint>();

        internal XlsChartDataPointsCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_defaultPoint = new XlsChartDataPoint(application, this, XlsChartDataPoint.DefaultIndex);
        }

        public IChartDataPoint this[int index]
        {
            get
            {
                if (index == XlsChartDataPoint.DefaultIndex)
                    return m_defaultPoint;
                XlsChartDataPoint point;
                if (!m_points.TryGetValue(index, out point))
                {
                    point = new XlsChartDataPoint(ReservedHandle, this, index);
                    m_points.Add(index, point);
                }
                return point;
            }
        }

        public IChartDataPoint DefaultDataPoint
        {
            get { return m_defaultPoint; }
        }

        internal XlsChartSerieDataFormat DefaultPointFormat
        {
            get { return m_defaultPoint.DataFormatOrNull; }
        }

        // the number of points defined apart from the default one
        internal int DeninedDPCount
        {
            get { return m_points.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_points.Values.GetEnumerator();
        }

        // back to a default point with nothing set and no other points
        internal void Clear()
        {
            m_points.Clear();
            m_defaultPoint = new XlsChartDataPoint(ReservedHandle, this, XlsChartDataPoint.DefaultIndex);
        }

        // the series index changed: the formats take it into their DataFormat records (yi)
        internal void UpdateSerieIndex()
        {
            if (m_defaultPoint.DataFormatOrNull != null)
                m_defaultPoint.DataFormatOrNull.UpdateSerieIndex();
            foreach (XlsChartDataPoint point in m_points.Values)
            {
                if (point.DataFormatOrNull != null)
                    point.DataFormatOrNull.UpdateSerieIndex();
            }
        }

        // writes the formats (the SS blocks of the series), the default one first
        internal void ParseDataPointRecords(RecordArrayList records)
        {
            if (m_defaultPoint.DataFormatOrNull != null)
                m_defaultPoint.DataFormatOrNull.__n5feceb66ffc86f38d952786c(records);
            foreach (XlsChartDataPoint point in m_points.Values)
            {
                if (point.DataFormatOrNull != null)
                    point.DataFormatOrNull.__n5feceb66ffc86f38d952786c(records);
            }
        }

        internal void bsh(RecordArrayList records)
        {
            ParseDataPointRecords(records);
        }

        internal XlsChartDataPointsCollection Clone(object parent, XlsWorkbook workbook, Dictionary<int, int> fontIndexes, Dictionary<string, string> newNames)
        {
            XlsChartDataPointsCollection result = new XlsChartDataPointsCollection(ReservedHandle, parent);
            result.m_defaultPoint = m_defaultPoint.Clone(result, fontIndexes, newNames);
            foreach (KeyValuePair<int, XlsChartDataPoint> pair in m_points)
                result.m_points.Add(pair.Key, pair.Value.Clone(result, fontIndexes, newNames));
            return result;
        }
    }
}

namespace MellaRio.Charts
{
    public class ChartDataPointsCollection : XlsChartDataPointsCollection
    {
        internal ChartDataPointsCollection(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {
        }
    }
}
