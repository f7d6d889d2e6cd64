/// <summary>
/// Text of a cell range with its bounds.
/// </summary>
internal class CellRangeInfo
{
    private string m_text = string.Empty;
    /// <summary>
    /// All four bounds start at -1, which leaves them unset until a caller assigns them.
    /// </summary>
    private int m_firstRow = -1;
    private int m_lastRow = -1;
    private int m_firstColumn = -1;
    private int m_lastColumn = -1;

    public CellRangeInfo(string text)
    {
        // Only the text is set here, stored as given even when null; the row and column bounds
        // keep their -1 starting values.
        m_text = text;
    }

    public string Text
    {
        get { return m_text; }
        set { m_text = value; }
    }

    public int FirstRow
    {
        get { return m_firstRow; }
        set { m_firstRow = value; }
    }

    public int LastRow
    {
        get { return m_lastRow; }
        set { m_lastRow = value; }
    }

    public int FirstColumn
    {
        get { return m_firstColumn; }
        set { m_firstColumn = value; }
    }

    public int LastColumn
    {
        get { return m_lastColumn; }
        set { m_lastColumn = value; }
    }
}
