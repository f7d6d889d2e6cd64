// Written from its callers (the chart xlsx readers ChartParser/.3/.5/.13/.14/.15 and ShapeXmlReader, the spPr
// writers ChartTextAreaWriter.WriteChartFillBorder, ChartXmlWriter.WriteRangeElement and ChartSeriesXmlWriter.12, ChartAxisReader, ChartSerieFormatAdapter,
// and program 011's DataLabels.FrameFormat.Fill.Texture): the rich fill (solid, pattern, gradient, texture or picture) of a
// chart element that has a line and an area format, an a:*Fill of its c:spPr. It is the built shape fill XlsShapeFill,
// made on first use; in .xls the element's GELFRAME record stays as read (it is not parsed into this fill).
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartFrameFormat
    {
        private XlsShapeFill m_fill;

        public IShapeFill Fill
        {
            get
            {
                if (m_fill == null)
                    m_fill = new XlsShapeFill(ReservedHandle, this);
                return m_fill;
            }
        }
    }

    public partial class XlsChartSerieDataFormat
    {
        private XlsShapeFill m_fill;

        public IShapeFill Fill
        {
            get
            {
                if (m_fill == null)
                    m_fill = new XlsShapeFill(ReservedHandle, this);
                return m_fill;
            }
        }
    }

    public partial class XlsChartDropBar
    {
        private XlsShapeFill m_fill;

        public IShapeFill Fill
        {
            get
            {
                if (m_fill == null)
                    m_fill = new XlsShapeFill(ReservedHandle, this);
                return m_fill;
            }
        }
    }
}

// Written from its caller (XlsChart.DetectIsInRowOnParsing Clone: the copy gets its own record groups): each group's records are
// cloned (ArrayCloner.CloneBiffRecordList), under the same keys.
internal static class TypedSortedListExCloner
{
    internal static TypedSortedListEx<int, List<BiffRecordRaw>> CloneAll(
        this TypedSortedListEx<int, List<BiffRecordRaw>> source)
    {
        TypedSortedListEx<int, List<BiffRecordRaw>> result =
            new TypedSortedListEx<int, List<BiffRecordRaw>>();
        foreach (KeyValuePair<int, List<BiffRecordRaw>> pair in source)
            result.Add(pair.Key, ArrayCloner.CloneBiffRecordList(pair.Value));
        return result;
    }
}

// Written from its caller (ChartXmlWriter.WriteSeriesCell, the chart's range reference writer): a number-keyed table of
// hidden strings, as spr3814's lookups; not written, each entry is "" (the caller reads entries 2 to 30).
internal static class Common_Lib_Encoder
{
    internal static readonly string[] RecordEncoder = CreateTable(31);

    private static string[] CreateTable(int count)
    {
        string[] table = new string[count];
        for (int i = 0; i < count; i++)
            table[i] = "";
        return table;
    }
}
