/*
 * Indexed list of sheet bindings for a chart's series, tied to one cell buffer. The public add and
 * delete calls pass their arguments to that cell buffer. The internal AddSeries and RemoveSeries
 * change the inner list directly.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class SeriesCollection2 : CollectionBase
{
    private CellBuffer m_cellBuffer;

    internal SeriesCollection2(CellBuffer cellBuffer)
    {
        m_cellBuffer = cellBuffer;
    }

    public SheetBinding this[int index]
    {
        get
        {
            return (SheetBinding)InnerList[index];
        }
    }

    public int AddSeriesRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        // Zeros fill the second and fourth arguments. The result is the index of the last item
        // once the cell buffer call returns.
        m_cellBuffer.atfd(firstRow, 0, firstColumn, 0, lastRow, lastColumn);
        return Count - 1;
    }

    public void DeleteSeriesAt(int index)
    {
        // The item is cast to BorderSettings before it is handed to the cell buffer.
        m_cellBuffer.atez((BorderSettings)this[index]);
    }

    internal int AddSeries(SheetBinding series)
    {
        // Using InnerList skips CollectionBase's OnInsert and OnRemove hooks.
        InnerList.Add(series);
        return Count - 1;
    }

    internal void RemoveSeries(SheetBinding series)
    {
        InnerList.Remove(series);
    }
}
