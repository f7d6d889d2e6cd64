/// <summary>
/// Named item at a position, owned by a cell format.
/// </summary>
internal class PositionedItem
{
    private int m_position;
    private CellFormat m_owner;
    private string m_name = string.Empty;

    public PositionedItem()
    {
    }

    public int Position
    {
        get { return m_position; }
        set { m_position = value; }
    }

    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    internal CellFormat Owner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }
}
