// Written from its callers: a chart text area (chart/axis title, data label, legend entry text, display unit label) over the
// MS-XLS 2.1.7.20 ATTACHEDLABEL block: Text Begin Pos [FontX] [AlRuns] AI [SeriesText] [FRAME] [ObjectLink] [...] End.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Core
{
    public interface IChartTextArea : IFont
    {
        string Text { get; set; }
        int TextRotationAngle { get; set; }
        IChartFrameFormat FrameFormat { get; }
    }
}

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartTextArea : XlsObject, IChartTextAreaExtended
    {
        private ChartTextRecord m_text = new ChartTextRecord();
        private ChartPosRecord m_pos;
        private ChartFontxRecord m_fontx;
        private ChartAlrunsRecord m_alruns;
        private ChartAIRecord m_ai;
        private ChartSeriesTextRecord m_seriesText;
        private ChartObjectLinkRecord m_link;
        // FRAME block and the records after ObjectLink as read, written back in their place.
        private List<BiffRecordRaw> m_frameRecords = new List<BiffRecordRaw>();
        private List<BiffRecordRaw> m_trailingRecords = new List<BiffRecordRaw>();
        private string m_strText;
        private FontWrapper m_font;
        private XlsChartFrameFormat m_frame;

        internal XlsChartTextArea(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal XlsChartTextArea(IApplicationContext application, object parent, ObjectTextLinkType linkType)
            : this(application, parent)
        {
            m_link = new ChartObjectLinkRecord();
            m_link.LinkType = linkType;
        }

        internal XlsChartTextArea(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos)
            : this(application, parent)
        {
            pos = Parse(records, pos);
        }

        // Reads the block starting at the Text record; returns the place after its End.
        internal int Parse(IList<BiffRecordRaw> records, int pos)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            BiffRecordRaw record = records[pos];
            record.CheckTypeCode(TBIFFRecord.ChartText);
            m_text = (ChartTextRecord)record;
            pos++;
            if (pos >= records.Count || records[pos].TypeCode != TBIFFRecord.Begin)
                return pos;
            pos++;

            int depth = 1;
            while (depth > 0)
            {
                record = records[pos];
                if (depth > 1)
                {
                    if (record.TypeCode == TBIFFRecord.Begin)
                        depth++;
                    else if (record.TypeCode == TBIFFRecord.End)
                        depth--;
                    AddOther(record);
                    pos++;
                    continue;
                }

                switch (record.TypeCode)
                {
                    case TBIFFRecord.ChartPos:
                        m_pos = (ChartPosRecord)record;
                        break;
                    case TBIFFRecord.ChartFontx:
                        m_fontx = (ChartFontxRecord)record;
                        break;
                    case TBIFFRecord.ChartAlruns:
                        m_alruns = (ChartAlrunsRecord)record;
                        break;
                    case TBIFFRecord.ChartAI:
                        m_ai = (ChartAIRecord)record;
                        break;
                    case TBIFFRecord.ChartSeriesText:
                        m_seriesText = (ChartSeriesTextRecord)record;
                        m_strText = m_seriesText.GetText();
                        break;
                    case TBIFFRecord.ChartObjectLink:
                        m_link = (ChartObjectLinkRecord)record;
                        break;
                    case TBIFFRecord.Begin:
                        depth++;
                        AddOther(record);
                        break;
                    case TBIFFRecord.End:
                        depth--;
                        break;
                    default:
                        AddOther(record);
                        break;
                }
                pos++;
            }
            return pos;
        }

        internal int ParseRecords(IList<BiffRecordRaw> records, int pos)
        {
            return Parse(records, pos);
        }

        private void AddOther(BiffRecordRaw record)
        {
            if (m_link == null)
                m_frameRecords.Add(record);
            else
                m_trailingRecords.Add(record);
        }

        internal void SerializeDataToList(IList<IRecordStorage> records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            records.Add((IRecordStorage)m_text.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
            records.Add((IRecordStorage)(m_pos != null ? m_pos.Clone() : new ChartPosRecord()));
            if (m_fontx != null || m_font != null)
            {
                ChartFontxRecord fontx = (ChartFontxRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartFontx);
                fontx.FontIndex = (ushort)FontIndex;
                records.Add(fontx);
            }
            if (m_alruns != null)
                records.Add((IRecordStorage)m_alruns.Clone());
            ChartAIRecord ai = m_ai != null ? (ChartAIRecord)m_ai.Clone() : (ChartAIRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAI);
            records.Add(ai);
            if (m_strText != null)
            {
                ChartSeriesTextRecord seriesText = (ChartSeriesTextRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartSeriesText);
                seriesText.SetText(m_strText);
                records.Add(seriesText);
            }
            foreach (BiffRecordRaw record in m_frameRecords)
                records.Add((IRecordStorage)record.Clone());
            if (m_link != null)
                records.Add((IRecordStorage)m_link.Clone());
            foreach (BiffRecordRaw record in m_trailingRecords)
                records.Add((IRecordStorage)record.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
        }

        internal void SetFont(IFont font)
        {
            IFont target = FontInternal;
            target.FontName = font.FontName;
            target.Size = font.Size;
            target.IsBold = font.IsBold;
            target.IsItalic = font.IsItalic;
            target.IsStrikethrough = font.IsStrikethrough;
            target.Underline = font.Underline;
            target.Color = font.Color;
        }

        public object Clone(object parent, Dictionary<int, int> dicFontIndexes, Dictionary<string, string> dicNewSheetNames)
        {
            XlsChartTextArea clone = (XlsChartTextArea)MemberwiseClone();
            clone.SetParent(parent);
            clone.m_text = (ChartTextRecord)m_text.Clone();
            if (m_pos != null)
                clone.m_pos = (ChartPosRecord)m_pos.Clone();
            if (m_alruns != null)
                clone.m_alruns = (ChartAlrunsRecord)m_alruns.Clone();
            if (m_ai != null)
                clone.m_ai = (ChartAIRecord)m_ai.Clone();
            if (m_link != null)
                clone.m_link = (ChartObjectLinkRecord)m_link.Clone();
            clone.m_seriesText = null;
            clone.m_frameRecords = new List<BiffRecordRaw>();
            foreach (BiffRecordRaw record in m_frameRecords)
                clone.m_frameRecords.Add((BiffRecordRaw)record.Clone());
            clone.m_trailingRecords = new List<BiffRecordRaw>();
            foreach (BiffRecordRaw record in m_trailingRecords)
                clone.m_trailingRecords.Add((BiffRecordRaw)record.Clone());
            clone.m_font = null;
            clone.m_frame = null;
            if (m_fontx != null || m_font != null)
            {
                int index = FontIndex;
                int newIndex;
                if (dicFontIndexes != null && dicFontIndexes.TryGetValue(index, out newIndex))
                    index = newIndex;
                clone.m_fontx = (ChartFontxRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartFontx);
                clone.m_fontx.FontIndex = (ushort)index;
            }
            return clone;
        }

        internal XlsWorkbook ParentWorkbook
        {
            get
            {
                XlsChart chart = (XlsChart)FindParent(typeof(XlsChart), true);
                return chart != null ? chart.ParentWorkbook : (XlsWorkbook)FindParent(typeof(XlsWorkbook), true);
            }
        }

        internal ChartTextRecord TextRecord
        {
            get { return m_text; }
        }

        // The Pos record as read (null for an area made in code).
        internal ChartPosRecord PosRecord
        {
            get { return m_pos; }
        }

        internal ChartObjectLinkRecord ObjectLink
        {
            get { return m_link; }
        }

        internal ChartAlrunsRecord ChartAlRuns
        {
            get { return m_alruns; }
            set { m_alruns = value; }
        }

        // The FontX index of the area's font, 0 while it has none of its own.
        internal int FontIndex
        {
            get
            {
                if (m_font != null)
                    return m_font.FontIndex;
                return m_fontx != null ? m_fontx.FontIndex : 0;
            }
        }

        // Makes the workbook font at the index the area's font (a run of the AlRuns list as the writer reaches it).
        internal void SetFontIndex(int index)
        {
            m_font = new FontWrapper((XlsFont)ParentWorkbook.InnerFonts[index]);
        }

        private FontWrapper FontInternal
        {
            get
            {
                if (m_font == null)
                    m_font = new FontWrapper((XlsFont)ParentWorkbook.InnerFonts[m_fontx != null ? m_fontx.FontIndex : 0]);
                return m_font;
            }
        }

        public string Text
        {
            get { return m_strText; }
            set { m_strText = value; }
        }

        public bool HasText
        {
            get { return m_strText != null; }
        }

        // The text is a cell reference (c:strRef) rather than typed text.
        public bool IsFormula { get; set; }

        // MS-XLS Text fShowPct
        public bool HasPercentage
        {
            get { return m_text.SecondFlag4; }
            set { m_text.SecondFlag4 = value; }
        }

        public int TextRotationAngle
        {
            get { return m_text.Angle; }
            set { m_text.Angle = (short)value; }
        }

        public bool HasTextRotation
        {
            get { return TextRotationAngle != 0; }
        }

        public IChartFrameFormat FrameFormat
        {
            get
            {
                if (m_frame == null)
                    m_frame = new XlsChartFrameFormat(ReservedHandle, this);
                return m_frame;
            }
        }

        public ChartParagraphType ParagraphType { get; set; }

        // The c:layout and c:overlay nodes of the xlsx as read, written back as they are.
        public Stream LayoutStream { get; set; }

        public Stream OverlayStream { get; set; }

        #region IFont

        public XlsFont Font
        {
            get { return FontInternal.Wrapped; }
        }

        public int Index
        {
            get { return FontInternal.Index; }
        }

        public OColor OColor
        {
            get { return Font.OColor; }
        }

        public Color Color
        {
            get { return FontInternal.Color; }
            set { FontInternal.Color = value; }
        }

        public string FontName
        {
            get { return FontInternal.FontName; }
            set { FontInternal.FontName = value; }
        }

        public void BeginUpdate()
        {
            FontInternal.BeginUpdate();
        }

        public void EndUpdate()
        {
            FontInternal.EndUpdate();
        }

        public System.Drawing.Font GenerateNativeFont()
        {
            return FontInternal.GenerateNativeFont();
        }

        // MS-XLS Text fAutoColor
        public bool IsAutoColor
        {
            get { return m_text.Flag0; }
            set { m_text.Flag0 = value; }
        }

        public bool IsBold
        {
            get { return FontInternal.IsBold; }
            set { FontInternal.IsBold = value; }
        }

        public bool IsItalic
        {
            get { return FontInternal.IsItalic; }
            set { FontInternal.IsItalic = value; }
        }

        public bool IsStrikethrough
        {
            get { return FontInternal.IsStrikethrough; }
            set { FontInternal.IsStrikethrough = value; }
        }

        public bool IsSubscript
        {
            get { return FontInternal.IsSubscript; }
            set { FontInternal.IsSubscript = value; }
        }

        public bool IsSuperscript
        {
            get { return FontInternal.IsSuperscript; }
            set { FontInternal.IsSuperscript = value; }
        }

        public ExcelColors KnownColor
        {
            get { return FontInternal.KnownColor; }
            set { FontInternal.KnownColor = value; }
        }

        public double Size
        {
            get { return FontInternal.Size; }
            set { FontInternal.Size = value; }
        }

        public string StrikethroughType
        {
            get { return FontInternal.StrikethroughType; }
            set { FontInternal.StrikethroughType = value; }
        }

        public FontUnderlineType Underline
        {
            get { return FontInternal.Underline; }
            set { FontInternal.Underline = value; }
        }

        public FontVertialAlignmentType VerticalAlignment
        {
            get { return FontInternal.VerticalAlignment; }
            set { FontInternal.VerticalAlignment = value; }
        }

        #endregion
    }
}

namespace MellaRio.Charts
{
    public class ChartTextArea : XlsChartTextArea
    {
        internal ChartTextArea(IApplicationContext application, object parent) : base(application, parent) { }
        internal ChartTextArea(IApplicationContext application, object parent, ObjectTextLinkType linkType) : base(application, parent, linkType) { }
        internal ChartTextArea(IApplicationContext application, object parent, IList<BiffRecordRaw> records, ref int pos) : base(application, parent, records, ref pos) { }
    }
}
