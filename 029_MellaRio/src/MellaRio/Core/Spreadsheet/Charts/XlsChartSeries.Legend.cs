// Written from its callers: the series list of a chart (MS-XLS SERIESFORMAT blocks and the SIIndex series data), the chart
// legend (Legend record block) and the data labels of a series or point (an ATTACHEDLABEL: Text ... ObjectLink, MS-XLS 2.4.324/2.4.181),
// with the interfaces callers use them through (IChartSerie, IChartSeries, IChartLegend, IChartLegendEntries, IChartLegendEntry).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartSeries : CollectionExtended<XlsChartSerie>, IChartSeries, IList<IChartSerie>
    {
        // the default names are this text and the one-based number of the serie (XlsChart.DefaultSeriesName is the first)
        private const string DefaultNamePrefix = "Serie";

        protected XlsChart m_chart;
        // the series in the order they were added (the xlsx writer keeps it)
        private List<IChartSerie> m_additionOrder = new List<IChartSerie>();

        internal XlsChartSeries(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_chart = (XlsChart)FindParent(typeof(XlsChart), true);
        }

        // the series number given to the next serie read from the chart substream
        public int TrendIndex { get; set; }

        // while writing: the number of the next SERIESFORMAT block (the series, then the error bars that follow them)
        public int TrendErrorBarIndex { get; set; }

        #region Add

        // the serie takes the next series index (MS-XLS: the series are numbered in the order of their Series records)
        public new XlsChartSerie Add(XlsChartSerie serie)
        {
            if (serie == null)
                throw new ArgumentNullException("serie");

            serie.Index = Count;
            base.Add(serie);
            m_additionOrder.Add(serie);
            return serie;
        }

        public IList<IChartSerie> AdditionOrder
        {
            get { return m_additionOrder; }
        }

        protected override void OnRemoveComplete(int index, XlsChartSerie value)
        {
            m_additionOrder.Remove(value);
            base.OnRemoveComplete(index, value);
        }

        protected override void OnClearComplete()
        {
            m_additionOrder.Clear();
            base.OnClearComplete();
        }

        public XlsChartSerie Add()
        {
            XlsChartSerie result = new MellaRio.Charts.ChartSerie((ExcelObjectFactory)ReservedHandle, this);
            result.SetDefaultName(GenerateSerieName());
            result.IsDefaultName = true;
            return Add(result);
        }

        public XlsChartSerie Add(string name)
        {
            XlsChartSerie result = new MellaRio.Charts.ChartSerie((ExcelObjectFactory)ReservedHandle, this);
            result.Name = name;
            if (Count == 0)
                m_chart.ChartTitle = name;
            return Add(result);
        }

        public XlsChartSerie Add(ExcelChartType serieType)
        {
            XlsChartSerie result = Add();
            result.SerieType = serieType;
            return result;
        }

        public XlsChartSerie Add(string name, ExcelChartType serieType)
        {
            XlsChartSerie result = Add(name);
            result.SerieType = serieType;
            return result;
        }

        protected string GenerateSerieName()
        {
            return blj(Count);
        }

        // the default name of the serie at the index
        internal string blj(int index)
        {
            return DefaultNamePrefix + (index + 1).ToString();
        }

        #endregion

        #region Queries

        public int GetSeriesCountInGroup(int chartGroup)
        {
            int result = 0;
            foreach (XlsChartSerie serie in this)
            {
                if (serie.ChartGroup == chartGroup)
                    result++;
            }
            return result;
        }

        public int GetSeriesCountByType(ExcelChartType type)
        {
            int result = 0;
            foreach (XlsChartSerie serie in this)
            {
                if (serie.SerieType == type)
                    result++;
            }
            return result;
        }

        // the number of series of the type on the given axis group
        internal int ble(ExcelChartType type, bool usePrimaryAxis)
        {
            int result = 0;
            foreach (XlsChartSerie serie in this)
            {
                if (serie.SerieType == type && serie.UsePrimaryAxis == usePrimaryAxis)
                    result++;
            }
            return result;
        }

        // the drawing order a new chart group of the type takes: the first order no group on either axis uses
        // (MS-XLS ChartFormat icrt: the orders of the groups are unique across both axis groups)
        internal int FindOrderByType(ExcelChartType type)
        {
            int order = 0;
            while (m_chart.PrimaryFormats.ContainsIndex(order) || m_chart.SecondaryFormats.ContainsIndex(order))
                order++;
            return order;
        }

        public bool HasSecondaryAxisSeries()
        {
            foreach (XlsChartSerie serie in this)
            {
                if (!serie.UsePrimaryAxis)
                    return true;
            }
            return false;
        }

        // the legend shows the series first, then the trendlines serie by serie: the place of the last trendline of the serie
        public int GetLegendEntryOffset(int seriesIndex)
        {
            int result = Count;
            for (int i = 0; i <= seriesIndex && i < Count; i++)
                result += this[i].TrendLines.Count;
            return result - 1;
        }

        #endregion

        #region References

        public void UpdateFormula(int iCurIndex, int iSourceIndex, Rectangle sourceRect, int iDestIndex, Rectangle destRect)
        {
            foreach (XlsChartSerie serie in this)
                serie.UpdateFormula(iCurIndex, iSourceIndex, sourceRect, iDestIndex, destRect);
        }

        // marks the names the series use
        internal void ble(bool[] usedItems)
        {
            foreach (XlsChartSerie serie in this)
                serie.ApplyFlags(usedItems);
        }

        // the names were renumbered
        internal void ble(int[] updatedIndexes)
        {
            foreach (XlsChartSerie serie in this)
                serie.ApplyIndexes(updatedIndexes);
        }

        #endregion

        #region Series data (MS-XLS SIIndex and the cell records after it)

        // reads one SIIndex record and the Number/BoolErr/Blank/Label records that follow it: each cell belongs to the serie
        // of its column
        internal void Parse(IList<BiffRecordRaw> records, ref int pos)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            BiffRecordRaw record = records[pos];
            record.CheckTypeCode(TBIFFRecord.ChartSiIndex);
            int dataIndex = ((SiIndexRecord)record).Count;
            pos++;

            while (pos < records.Count)
            {
                ChartCoordinateRecordBase cell = records[pos] as ChartCoordinateRecordBase;
                if (cell == null)
                    break;
                if (cell.Priority < Count)
                    this[cell.Priority].AddBiffRecord(dataIndex, cell);
                pos++;
            }
        }

        // the cell records of all series for one SIIndex (1 values, 2 categories, 3 bubble sizes)
        internal List<BiffRecordRaw> GetLegendEntriesRecords(int dataIndex)
        {
            List<BiffRecordRaw> result = new List<BiffRecordRaw>();
            foreach (XlsChartSerie serie in this)
            {
                List<BiffRecordRaw> cells = serie.GetBiffRecords(dataIndex);
                if (cells != null)
                    result.AddRange(cells);
            }
            return result;
        }

        #endregion

        #region Writing

        // the SERIESFORMAT blocks: the series, then the error bars and trend lines of each (each one a series of its own),
        // which each serie writes into TrendErrorList
        internal void SerializeDataToList(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            ResetTrendLists();
            TrendErrorBarIndex = Count;
            foreach (XlsChartSerie serie in this)
                serie.__n5feceb66ffc86f38d952786c(records);

            records.AddRange(TrendErrorList);
        }

        // the data labels of the series and their points (ATTACHEDLABEL blocks after the chart title)
        internal void SerializeSeriesRecords(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            foreach (XlsChartSerie serie in this)
            {
                XlsChartDataPointsCollection points = (XlsChartDataPointsCollection)serie.DataPoints;
                XlsChartDataPoint point = (XlsChartDataPoint)points.DefaultDataPoint;
                if (point.HasDataLabels)
                    ((XlsChartDataLabels)point.DataLabels).SerializeDataToList(records);
                foreach (XlsChartDataPoint item in points)
                {
                    if (item.HasDataLabels)
                        ((XlsChartDataLabels)item.DataLabels).SerializeDataToList(records);
                }
            }
        }

        #endregion

        public XlsChartSeries Clone(object parent, Dictionary<string, string> newNames, Dictionary<int, int> fontIndexes)
        {
            XlsChartSeries result = (XlsChartSeries)base.Clone(parent);
            result.m_chart = (XlsChart)FindParent(parent, typeof(XlsChart), true);
            result.InnerList.Clear();
            foreach (XlsChartSerie serie in this)
                result.InnerList.Add(serie.Clone(result, newNames, fontIndexes));
            result.m_additionOrder = new List<IChartSerie>();
            foreach (IChartSerie serie in m_additionOrder)
                result.m_additionOrder.Add(result[IndexOf((XlsChartSerie)serie)]);
            return result;
        }

        #region IList<IChartSerie>

        IChartSerie IList<IChartSerie>.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (XlsChartSerie)value; }
        }

        int IList<IChartSerie>.IndexOf(IChartSerie item)
        {
            return IndexOf(item as XlsChartSerie);
        }

        void IList<IChartSerie>.Insert(int index, IChartSerie item)
        {
            Insert(index, (XlsChartSerie)item);
            m_additionOrder.Add(item);
        }

        void ICollection<IChartSerie>.Add(IChartSerie item)
        {
            Add((XlsChartSerie)item);
        }

        bool ICollection<IChartSerie>.Contains(IChartSerie item)
        {
            return Contains(item as XlsChartSerie);
        }

        void ICollection<IChartSerie>.CopyTo(IChartSerie[] array, int arrayIndex)
        {
            foreach (XlsChartSerie serie in this)
                array[arrayIndex++] = serie;
        }

        bool ICollection<IChartSerie>.Remove(IChartSerie item)
        {
            return Remove(item as XlsChartSerie);
        }

        bool ICollection<IChartSerie>.IsReadOnly
        {
            get { return false; }
        }

        IEnumerator<IChartSerie> IEnumerable<IChartSerie>.GetEnumerator()
        {
            foreach (XlsChartSerie serie in this)
                yield return serie;
        }

        #endregion
    }

    public class XlsChartDataLabels : XlsObject, IChartDataLabels, IChartTextAreaExtended
    {
        private XlsChartTextArea m_textArea;
        private ChartManualLayout m_manualLayout;
        private bool m_hasSeriesName;
        private bool m_showLeaderLines;
        private string m_delimiter;
        private bool m_isValueSet;
        private bool m_isLegendKeySet;
        private bool m_isCategoryNameSet;
        private bool m_isPercentageSet;
        private bool m_isBubbleSizeSet;
        private bool m_isSeriesNameSet;

        internal XlsChartDataLabels(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // the Text record block of the labels, made on first change. The Text flags (MS-XLS 2.4.324): fShowKey bit 1,
        // fShowValue bit 2, fShowPercent bit 12, fShowBubbleSizes bit 13, fShowLabel (category name) bit 14
        public XlsChartTextArea TextArea
        {
            get { return m_textArea; }
            set { m_textArea = value; }
        }

        private XlsChartTextArea InnerTextArea
        {
            get
            {
                if (m_textArea == null)
                    m_textArea = new MellaRio.Charts.ChartTextArea(ReservedHandle, this, ObjectTextLinkType.DataLabel);
                return m_textArea;
            }
        }

        public IChartFrameFormat FrameFormat
        {
            get { return InnerTextArea.FrameFormat; }
        }

        public ChartParagraphType ParagraphType
        {
            get { return m_textArea != null ? m_textArea.ParagraphType : ChartParagraphType.Default; }
            set { InnerTextArea.ParagraphType = value; }
        }

        #region Text area (the writers and readers treat the labels as their text area)

        public string Text { get => InnerTextArea.Text; set => InnerTextArea.Text = value; }
        public int TextRotationAngle { get => InnerTextArea.TextRotationAngle; set => InnerTextArea.TextRotationAngle = value; }
        public bool HasTextRotation => InnerTextArea.HasTextRotation;
        public Stream LayoutStream { get => InnerTextArea.LayoutStream; set => InnerTextArea.LayoutStream = value; }
        public OColor OColor => InnerTextArea.OColor;
        public XlsFont Font => InnerTextArea.Font;
        public int Index => InnerTextArea.Index;
        public Color Color { get => InnerTextArea.Color; set => InnerTextArea.Color = value; }
        public string FontName { get => InnerTextArea.FontName; set => InnerTextArea.FontName = value; }
        public System.Drawing.Font GenerateNativeFont() => InnerTextArea.GenerateNativeFont();
        public void BeginUpdate() => InnerTextArea.BeginUpdate();
        public void EndUpdate() => InnerTextArea.EndUpdate();
        public bool IsAutoColor => InnerTextArea.IsAutoColor;
        public bool IsBold { get => InnerTextArea.IsBold; set => InnerTextArea.IsBold = value; }
        public bool IsItalic { get => InnerTextArea.IsItalic; set => InnerTextArea.IsItalic = value; }
        public bool IsStrikethrough { get => InnerTextArea.IsStrikethrough; set => InnerTextArea.IsStrikethrough = value; }
        public bool IsSubscript { get => InnerTextArea.IsSubscript; set => InnerTextArea.IsSubscript = value; }
        public bool IsSuperscript { get => InnerTextArea.IsSuperscript; set => InnerTextArea.IsSuperscript = value; }
        public ExcelColors KnownColor { get => InnerTextArea.KnownColor; set => InnerTextArea.KnownColor = value; }
        public double Size { get => InnerTextArea.Size; set => InnerTextArea.Size = value; }
        public string StrikethroughType { get => InnerTextArea.StrikethroughType; set => InnerTextArea.StrikethroughType = value; }
        public FontUnderlineType Underline { get => InnerTextArea.Underline; set => InnerTextArea.Underline = value; }
        public FontVertialAlignmentType VerticalAlignment { get => InnerTextArea.VerticalAlignment; set => InnerTextArea.VerticalAlignment = value; }

        #endregion

        public bool HasFormula
        {
            get { return m_textArea != null && m_textArea.IsFormula; }
            set { InnerTextArea.IsFormula = value; }
        }

        public string NumberFormat { get; set; }

        // the cells the label text is taken from (c15:datalabelsRange)
        public CellRange ValueFromCell { get; set; }

        public bool IsDelete { get; set; }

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

        public DataLabelPositionType Position
        {
            get { return m_textArea != null ? m_textArea.TextRecord.LabelPosition : DataLabelPositionType.Automatic; }
            set { InnerTextArea.TextRecord.LabelPosition = value; }
        }

        public bool HasValue
        {
            get { return m_textArea != null && m_textArea.TextRecord.Flag2; }
            set { InnerTextArea.TextRecord.Flag2 = value; m_isValueSet = true; }
        }

        public bool HasLegendKey
        {
            get { return m_textArea != null && m_textArea.TextRecord.Flag1; }
            set { InnerTextArea.TextRecord.Flag1 = value; m_isLegendKeySet = true; }
        }

        public bool HasCategoryName
        {
            get { return m_textArea != null && m_textArea.TextRecord.SecondFlag6; }
            set { InnerTextArea.TextRecord.SecondFlag6 = value; m_isCategoryNameSet = true; }
        }

        public bool HasPercentage
        {
            get { return m_textArea != null && m_textArea.TextRecord.SecondFlag4; }
            set { InnerTextArea.TextRecord.SecondFlag4 = value; m_isPercentageSet = true; }
        }

        public bool HasBubbleSize
        {
            get { return m_textArea != null && m_textArea.TextRecord.SecondFlag5; }
            set { InnerTextArea.TextRecord.SecondFlag5 = value; m_isBubbleSizeSet = true; }
        }

        // the Text record has no series-name bit (it stands in DataLabExtContents, not modelled): kept here
        public bool HasSeriesName
        {
            get { return m_hasSeriesName; }
            set { m_hasSeriesName = value; m_isSeriesNameSet = true; }
        }

        public bool ShowLeaderLines
        {
            get { return m_showLeaderLines; }
            set { m_showLeaderLines = value; }
        }

        public string Delimiter
        {
            get { return m_delimiter; }
            set { m_delimiter = value; }
        }

        // whether each Has... value was set (by the reader or the user), not left as made
        public bool IsValueSet
        {
            get { return m_isValueSet; }
        }

        public bool IsLegendKeySet
        {
            get { return m_isLegendKeySet; }
        }

        public bool IsCategoryNameSet
        {
            get { return m_isCategoryNameSet; }
        }

        public bool IsPercentageSet
        {
            get { return m_isPercentageSet; }
        }

        public bool IsBubbleSizeSet
        {
            get { return m_isBubbleSizeSet; }
        }

        public bool IsSeriesNameSet
        {
            get { return m_isSeriesNameSet; }
        }

        // the ATTACHEDLABEL block, its ObjectLink pointing at the serie and the point (0xFFFF: the whole serie)
        internal void SerializeDataToList(IList<IRecordStorage> records)
        {
            if (m_textArea == null)
                return;

            ChartObjectLinkRecord link = m_textArea.ObjectLink;
            XlsChartDataPoint point = Parent as XlsChartDataPoint;
            XlsChartSerie serie = (XlsChartSerie)FindParent(typeof(XlsChartSerie), true);
            if (link != null && point != null && serie != null)
            {
                link.LinkType = ObjectTextLinkType.DataLabel;
                link.ObjectId = (ushort)serie.Index;
                link.VariableIndex = (ushort)point.Index;
            }
            m_textArea.SerializeDataToList(records);
        }

        public XlsChartDataLabels Clone(object parent, Dictionary<int, int> fontIndexes, Dictionary<string, string> newNames)
        {
            XlsChartDataLabels result = (XlsChartDataLabels)MemberwiseClone();
            result.SetParent(parent);
            if (m_textArea != null)
                result.m_textArea = (XlsChartTextArea)m_textArea.Clone(result, fontIndexes, newNames);
            if (m_manualLayout != null)
                result.m_manualLayout = (ChartManualLayout)m_manualLayout.Clone();
            return result;
        }
    }

    // the LEGEND block: Legend Begin Pos [ATTACHEDLABEL] [FRAME] [CrtLayout12] [TEXTPROPS] [CRTMLFRT] End
    public class XlsChartLegend : XlsObject, IChartLegend
    {
        private ChartLegendRecord m_legend;
        private ChartPosRecord m_pos;
        private XlsChartTextArea m_textArea;
        private XlsChartFrameFormat m_frame;
        private ChartLegendEntriesColl m_legendEntries;
        // the records of the block after Pos and the text (FRAME, CrtLayout12, TEXTPROPS, ...), kept as read
        private List<BiffRecordRaw> m_otherRecords = new List<BiffRecordRaw>();

        internal XlsChartLegend(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_legend = (ChartLegendRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartLegend);
        }

        public LegendPositionType Position
        {
            get { return m_legend.GetPosition(); }
            set
            {
                m_legend.SetPosition(value);
                m_legend.SetIsDocked(value != LegendPositionType.NotDocked);
            }
        }

        // the place and size in 1/4000 of the chart area (MS-XLS Legend x, y, dx, dy)
        public int X
        {
            get { return m_legend.GetLeft(); }
            set { m_legend.SetLeft(value); }
        }

        public int Y
        {
            get { return m_legend.GetTop(); }
            set { m_legend.SetTop(value); }
        }

        public int Width
        {
            get { return m_legend.GetWidth(); }
            set { m_legend.SetWidth(value); }
        }

        public int Height
        {
            get { return m_legend.GetHeight(); }
            set { m_legend.SetHeight(value); }
        }

        public bool AutoPosition
        {
            get { return m_legend.GetIsAutoPosition(); }
            set { m_legend.SetIsAutoPosition(value); }
        }

        public bool IncludeInLayout
        {
            get { return m_legend.GetIncludeInLayout(); }
            set { m_legend.SetIncludeInLayout(value); }
        }

        // the manual layout modes of the xlsx (c:layoutTarget inner, c:hMode/c:wMode not edge, c:xMode/c:yMode factor)
        public bool InnerLayoutTarget { get; set; }

        // the CrtLayout12 record (0x089D) of the block as read, kept among the other records: the xlsx writer takes the
        // place of a legend that is not docked from it (MS-XLS 2.4.66: autolayouttype, bits 1-4 of the byte at 16, after
        // the 12-byte FrtHeader and the 4-byte checksum); null where none was read
        internal RawBiffRecord LegendRecord
        {
            get
            {
                foreach (BiffRecordRaw record in m_otherRecords)
                {
                    if (record.RecordCode == 0x089D)
                        return record as RawBiffRecord;
                }
                return null;
            }
        }

        public bool IsHMode { get; set; }

        public bool IsWMode { get; set; }

        public bool IsXMode { get; set; }

        public bool IsYMode { get; set; }

        public IChartLegendEntries LegendEntries
        {
            get
            {
                if (m_legendEntries == null)
                    m_legendEntries = new ChartLegendEntriesColl(ReservedHandle, this);
                return m_legendEntries;
            }
        }

        public IChartTextArea TextArea
        {
            get
            {
                if (m_textArea == null)
                    m_textArea = new MellaRio.Charts.ChartTextArea(ReservedHandle, this);
                return m_textArea;
            }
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

        internal void ParseLegendSup(IList<BiffRecordRaw> records, ref int pos)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            BiffRecordRaw record = records[pos];
            record.CheckTypeCode(TBIFFRecord.ChartLegend);
            m_legend = (ChartLegendRecord)record;
            pos++;

            if (pos >= records.Count || records[pos].TypeCode != TBIFFRecord.Begin)
                return;
            pos++;

            int depth = 1;
            while (pos < records.Count)
            {
                record = records[pos];
                TBIFFRecord type = record.TypeCode;
                if (depth == 1 && type == TBIFFRecord.End)
                {
                    pos++;
                    return;
                }
                if (depth == 1 && type == TBIFFRecord.ChartPos && m_pos == null)
                {
                    m_pos = (ChartPosRecord)record;
                    pos++;
                }
                else if (depth == 1 && type == TBIFFRecord.ChartText)
                {
                    m_textArea = new MellaRio.Charts.ChartTextArea(ReservedHandle, this, records, ref pos);
                }
                else
                {
                    if (type == TBIFFRecord.Begin)
                        depth++;
                    else if (type == TBIFFRecord.End)
                        depth--;
                    m_otherRecords.Add(record);
                    pos++;
                }
            }
        }

        internal void SerializeDataToList(IList<IRecordStorage> records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            records.Add((IRecordStorage)m_legend.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
            records.Add((IRecordStorage)(m_pos != null ? m_pos.Clone() : RecordFactory.CreateRecord(TBIFFRecord.ChartPos)));
            if (m_textArea != null)
                m_textArea.SerializeDataToList(records);
            foreach (BiffRecordRaw record in m_otherRecords)
                records.Add((IRecordStorage)record.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
        }

        public XlsChartLegend Clone(object parent, Dictionary<int, int> dicFontIndexes, Dictionary<string, string> dicNewSheetNames)
        {
            XlsChartLegend result = (XlsChartLegend)MemberwiseClone();
            result.SetParent(parent);
            result.m_legend = (ChartLegendRecord)m_legend.Clone();
            if (m_pos != null)
                result.m_pos = (ChartPosRecord)m_pos.Clone();
            if (m_textArea != null)
                result.m_textArea = (XlsChartTextArea)m_textArea.Clone(result, dicFontIndexes, dicNewSheetNames);
            result.m_frame = null;
            result.m_otherRecords = new List<BiffRecordRaw>();
            foreach (BiffRecordRaw record in m_otherRecords)
                result.m_otherRecords.Add((BiffRecordRaw)record.Clone());
            if (m_legendEntries != null)
                result.m_legendEntries = m_legendEntries.Clone(result, dicFontIndexes, dicNewSheetNames);
            return result;
        }
    }
}

namespace MellaRio.Core
{
    public interface IChartSerie
    {
        IXLSRange Values { get; set; }
        IXLSRange CategoryLabels { get; set; }
        IXLSRange Bubbles { get; set; }
        ExcelChartType SerieType { get; set; }
        IChartSerieDataFormat Format { get; }
        IChartTrendLines TrendLines { get; }
    }

    // the writers only pass the series list on as this type
    public interface IChartSeries
    {
    }

    public interface IChartLegend
    {
        LegendPositionType Position { get; set; }
        bool IncludeInLayout { get; set; }
        IChartLegendEntries LegendEntries { get; }
        IChartTextArea TextArea { get; }
    }

    public interface IChartLegendEntries
    {
        int Count { get; }
        IChartLegendEntry this[int index] { get; }
    }

    public interface IChartLegendEntry
    {
        bool IsDeleted { get; set; }
        bool IsFormatted { get; set; }
        IChartTextArea TextArea { get; }
        void Clear();
        void Delete();
    }
}

namespace MellaRio.Charts
{
    public class ChartDataLabels : MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels
    {
        internal ChartDataLabels(ExcelObjectFactory application, object parent) : base(application, parent) { }

        // the format of the point the labels belong to
        public ChartSerieDataFormat Format
        {
            get { return (ChartSerieDataFormat)((MellaRio.Core.Spreadsheet.Charts.XlsChartDataPoint)Parent).DataFormat; }
        }
    }

    public class ChartLegend : MellaRio.Core.Spreadsheet.Charts.XlsChartLegend
    {
        internal ChartLegend(ExcelObjectFactory application, object parent) : base(application, parent) { }
    }
}
