/*
 * Plain mutable holder for a cell's row and column indices plus an outer and an inner rectangle;
 * setters store values as given, with no range checks.
 */
using System.Drawing;

internal class CellLayout2
{
    #region Fields
    /// <summary>
    /// Backs Row; m_iPlotArgY backs Column.
    /// </summary>
    private int m_iPlotArgX;
    private int m_iPlotArgY;
    private Rectangle m_cropRectangle;
    private Rectangle m_DataRectangle;
    #endregion

    #region Properties
    public int Row
    {
        set{m_iPlotArgX = value;}
        get { return m_iPlotArgX; }
    }

    public int Column
    {
        set { m_iPlotArgY = value; }
        get { return m_iPlotArgY; }
    }

    public Rectangle Bounds
    {
        set { m_cropRectangle = value; }
        get { return m_cropRectangle; }
    }

    public Rectangle ClientBounds
    {
        set { m_DataRectangle = value; }
        get { return m_DataRectangle; }
    }
    #endregion
}
