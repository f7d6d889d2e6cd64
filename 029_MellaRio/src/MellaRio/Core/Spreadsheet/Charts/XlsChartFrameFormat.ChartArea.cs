// Written from its callers (XlsChart, XlsChartPlotArea, ChartPlotArea, the axis/legend/text-area gaps, the chart xlsx readers and
// writers): the frame of a chart element over the MS-XLS FRAME block (Frame Begin LineFormat AreaFormat [GELFRAME] [SHAPEPROPS] End).
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartFrameFormat : XlsObject, IChartFrameFormat
    {
        private ChartFrameRecord m_frame;
        protected XlsChartBorder m_border;
        protected XlsChartInterior m_interior;
        private ChartManualLayout m_manualLayout;
        private bool m_isBorderCornersRound;
        private MellaRio.ChartShadow m_shadow;
        private MellaRio.Format3D m_format3D;
        // the records of the block after LineFormat and AreaFormat (GelFrame, ShapePropsStream, ...), kept as read
        private List<BiffRecordRaw> m_otherRecords = new List<BiffRecordRaw>();

        internal XlsChartFrameFormat(IApplicationContext application, object parent)
            : this(application, parent, true)
        {
        }

        // setDefaults: make the line and area formats now (false when they are read from records next)
        internal XlsChartFrameFormat(IApplicationContext application, object parent, bool setDefaults)
            : this(application, parent, true, true, setDefaults)
        {
        }

        // autoSize and autoPosition: the fAutoSize and fAutoPosition bits of the Frame record (MS-XLS 2.4.112)
        internal XlsChartFrameFormat(IApplicationContext application, object parent, bool autoSize, bool autoPosition, bool setDefaults)
            : base(application, parent)
        {
            m_frame = (ChartFrameRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartFrame);
            m_frame.FlagOne = autoSize;
            m_frame.FlagTwo = autoPosition;
            if (setDefaults)
            {
                m_border = new MellaRio.Charts.ChartBorder(application, this);
                m_interior = new MellaRio.Charts.ChartInterior(application, this);
            }
        }

        internal XlsWorkbook Workbook
        {
            get { return (XlsWorkbook)FindParent(typeof(XlsWorkbook), true); }
        }

        public IChartBorder Border
        {
            get
            {
                if (m_border == null)
                    m_border = new MellaRio.Charts.ChartBorder(ReservedHandle, this);
                return m_border;
            }
        }

        public XlsChartInterior Interior
        {
            get
            {
                if (m_interior == null)
                    m_interior = new MellaRio.Charts.ChartInterior(ReservedHandle, this);
                return m_interior;
            }
        }

        public bool HasInterior
        {
            get { return m_interior != null; }
        }

        public bool HasLineProperties
        {
            get { return m_border != null; }
        }

        public XlsChartBorder LineProperties
        {
            get { return (XlsChartBorder)Border; }
        }

        // the FRAME block holds no 3-D format: only an xlsx spPr (sp3d/scene3d) gives one
        public bool HasFormat3D
        {
            get { return m_format3D != null; }
        }

        // the shadow of the element (xlsx a:effectLst)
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

        // Frame frt 4: the frame is drawn with a shadow
        public bool IsShadowed
        {
            get { return m_frame.Style == RectangleStyleType.Shadowed; }
            set { m_frame.Style = value ? RectangleStyleType.Shadowed : RectangleStyleType.Regular; }
        }

        // c:roundedCorners of the xlsx
        public bool IsBorderCornersRound
        {
            get { return m_isBorderCornersRound; }
            set { m_isBorderCornersRound = value; }
        }

        public bool HasManualLayout
        {
            get { return m_manualLayout != null; }
        }

        internal ChartManualLayout ManualLayout
        {
            get
            {
                if (m_manualLayout == null)
                    m_manualLayout = new ChartManualLayout();
                return m_manualLayout;
            }
        }

        #region Records

        // reads the FRAME block at pos; pos is left after its End record
        internal void ReadEmbeddedData(IList<BiffRecordRaw> records, ref int pos)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            records[pos].CheckTypeCode(TBIFFRecord.ChartFrame);
            m_frame = (ChartFrameRecord)records[pos];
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
                    m_interior = new MellaRio.Charts.ChartInterior(ReservedHandle, this, (AreaFormatRecord)record);
                else
                    m_otherRecords.Add(record);
            }
        }

        internal void ParsePlotFormat(IList<BiffRecordRaw> records, ref int pos)
        {
            ReadEmbeddedData(records, ref pos);
        }

        // writes the FRAME block; LineFormat and AreaFormat are required by it
        internal void SerializeRecords(IList<IRecordStorage> records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            records.Add((IRecordStorage)m_frame.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
            LineProperties.Serialize(records);
            Interior.Serialize(records);
            foreach (BiffRecordRaw record in m_otherRecords)
                records.Add((IRecordStorage)record.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
        }

        internal void ParsePlotFormat(IList<IRecordStorage> records)
        {
            SerializeRecords(records);
        }

        #endregion

        public XlsChartFrameFormat Clone(object parent)
        {
            XlsChartFrameFormat result = (XlsChartFrameFormat)MemberwiseClone();
            result.SetParent(parent);
            result.m_frame = (ChartFrameRecord)m_frame.Clone();
            if (m_border != null)
                result.m_border = m_border.Clone(result);
            if (m_interior != null)
                result.m_interior = m_interior.Clone(result);
            if (m_manualLayout != null)
                result.m_manualLayout = (ChartManualLayout)m_manualLayout.Clone();
            if (m_shadow != null)
                result.m_shadow = m_shadow.Clone(result);
            if (m_format3D != null)
                result.m_format3D = m_format3D.Clone(result);
            result.m_fill = m_fill?.Clone(result);
            result.m_otherRecords = m_otherRecords.ConvertAll(record => (BiffRecordRaw)record.Clone());
            return result;
        }
    }
}

namespace MellaRio.Core
{
    public interface IChartFrameFormat : IChartFillBorder
    {
        IChartBorder Border { get; }
        bool IsBorderCornersRound { get; set; }
    }
}

namespace MellaRio.Charts
{
    public class ChartArea : MellaRio.Core.Spreadsheet.Charts.XlsChartFrameFormat
    {
        internal ChartArea(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }
    }
}
