/*
 * Holds the chart type for one chart part, together with the original indexes of the series in
 * that part. Each value is read and written through a plain get/set method pair.
 */
using System.Collections.Generic;

internal class ChartTypeInfo
{
    private List<int> m_ChartSeriesIndex = new List<int>();  //Original index of all series in a chart part.

    private MellaRio.ExcelChartType m_Type;

    internal MellaRio.ExcelChartType GetChartType()
    {
        return m_Type;
    }

    internal void SetChartType(MellaRio.ExcelChartType value)
    {
        m_Type = value;
    }

    internal List<int> GetSeriesIndexes()
    {
        return m_ChartSeriesIndex;
    }

    /// <summary>
    /// Stores the caller's list itself, not a copy, so later edits the caller makes to that list
    /// are seen through GetSeriesIndexes.
    /// </summary>
    internal void SetSeriesIndexes(List<int> value)
    {
        m_ChartSeriesIndex = value;
    }
}
