// Written from its callers (XlsChart: the chart's data table, read from the chart substream at its DAT
// record, written back, cloned; ChartDataTable, the public class over it; the xlsx chart reader and writers,
// ChartParser.ParseChartDataTable and the c:dTable writers): the data table shown under a chart's plot area. Its
// flags are those of the MS-XLS DAT record (2.4.74: fHasBordHorz, fHasBordVert, fHasBordOutline, fShowSeriesKey);
// the Begin ... End block after DAT (the LD legend block of the table's keys) is kept as read and written back
// after it; a table made in memory writes DAT with an empty Begin/End block. The text area (the table's font) is
// kept for the xlsx reader and writers only.
using System.Collections.Generic;
using MellaRio.Charts;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core
{
    public interface IChartDataTable
    {
        bool HasHorzBorder { get; set; }
        bool HasVertBorder { get; set; }
        bool HasBorders { get; set; }
        bool ShowSeriesKeys { get; set; }
        IChartTextArea TextArea { get; }
    }
}

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class ChartDataTableXls : XlsObject, IChartDataTable
    {
        private const ushort HorzBorderBit = 0x0001;
        private const ushort VertBorderBit = 0x0002;
        private const ushort OutlineBit = 0x0004;
        private const ushort SeriesKeysBit = 0x0008;

        private ushort m_flags;
        private XlsChartTextArea m_textArea;
        private List<BiffRecordRaw> m_block = new List<BiffRecordRaw>();

        internal ChartDataTableXls(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal ChartDataTableXls(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos)
            : base(application, parent)
        {
            BiffRecordRaw record = records[pos];
            record.CheckTypeCode(TBIFFRecord.ChartDat);
            byte[] data = record.Data;
            if (data != null && data.Length >= 2)
                m_flags = BiffRecordRaw.GetUInt16(data, 0);
            pos++;
            if (pos < records.Count && records[pos].TypeCode == TBIFFRecord.Begin)
            {
                int end = BiffRecordRaw.SkipBeginEndBlock(records, pos);
                for (; pos < end; pos++)
                    m_block.Add(records[pos]);
            }
        }

        public bool HasHorzBorder
        {
            get { return GetFlag(HorzBorderBit); }
            set { SetFlag(HorzBorderBit, value); }
        }

        public bool HasVertBorder
        {
            get { return GetFlag(VertBorderBit); }
            set { SetFlag(VertBorderBit, value); }
        }

        public bool HasBorders
        {
            get { return GetFlag(OutlineBit); }
            set { SetFlag(OutlineBit, value); }
        }

        public bool ShowSeriesKeys
        {
            get { return GetFlag(SeriesKeysBit); }
            set { SetFlag(SeriesKeysBit, value); }
        }

        public IChartTextArea TextArea
        {
            get
            {
                if (m_textArea == null)
                    m_textArea = new ChartTextArea(AppImplementation, this);
                return m_textArea;
            }
        }

        private bool GetFlag(ushort bit)
        {
            return (m_flags & bit) != 0;
        }

        private void SetFlag(ushort bit, bool value)
        {
            if (value)
                m_flags |= bit;
            else
                m_flags &= (ushort)~bit;
        }

        // DAT, then the block kept as read (or an empty one)
        internal void SerializeDataToList(RecordArrayList records)
        {
            BiffRecordRaw dat = RecordFactory.CreateRecord(TBIFFRecord.ChartDat);
            dat.Data = new byte[] { (byte)(m_flags & 0xFF), (byte)(m_flags >> 8) };
            dat.Length = 2;
            records.Add(dat);
            if (m_block.Count > 0)
            {
                for (int i = 0; i < m_block.Count; i++)
                    records.Add(m_block[i]);
            }
            else
            {
                records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
                records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
            }
        }

        internal ChartDataTableXls Clone(object parent)
        {
            ChartDataTableXls copy = (ChartDataTableXls)MemberwiseClone();
            copy.SetParent(parent);
            copy.m_block = new List<BiffRecordRaw>();
            for (int i = 0; i < m_block.Count; i++)
                copy.m_block.Add((BiffRecordRaw)m_block[i].Clone());
            if (m_textArea != null)
                copy.m_textArea = (XlsChartTextArea)m_textArea.Clone(copy, null, null);
            return copy;
        }
    }
}
