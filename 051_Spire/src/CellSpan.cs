/// <summary>
/// Holds a first and last integer position as a pair, both starting at -1 until set; the setters
/// accept any value unchecked.
/// </summary>
internal class CellSpan
{
    private int _first = -1;
    private int _last = -1;
    public CellSpan()
    {
        
    }

    public int First
    {
        get
        {
            return _first;
        }
        set
        {
            _first = value;
        }
    }
    public int Last
    {
        get
        {
            return _last;
        }
        set
        {
            _last = value;
        }
    }
}
