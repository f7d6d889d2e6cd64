// Written from its callers (XlsChartSerie.StrRefFormula WriteDataCounts/UpdateRecordCounts, ErrorBars.AddSeriesRecord): the
// accessors of the SERIES record (MS-XLS 2.4.252) the chart series writers call. The fields of SeriesRecord.2.cs are, by the
// record layout: m_xType = sdtX (category data type), m_yType = sdtY (value data type), m_pointCount = cValx (category
// count), m_index = cValy (value count), m_valuesType = sdtBSize (bubble size data type), m_reserved = cValBSize (bubble
// size count). DataType Numeric (1) and Text (3) are the sdt values of the specification.
internal partial class SeriesRecord
{
    internal void SetCategoriesType(DataType type)
    {
        m_xType = (ushort)type;
    }

    internal void SetValuesType(DataType type)
    {
        m_yType = (ushort)type;
    }

    internal void SetBubblesType(DataType type)
    {
        m_valuesType = (ushort)type;
    }

    internal void SetCategoriesCount(ushort count)
    {
        m_pointCount = count;
    }

    internal void SetValuesCount(ushort count)
    {
        m_index = count;
    }

    internal ushort GetValuesCount()
    {
        return m_index;
    }

    internal void SetBubblesCount(ushort count)
    {
        m_reserved = count;
    }
}
