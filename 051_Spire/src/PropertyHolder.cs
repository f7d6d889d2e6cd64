/// <summary>
/// PropertyHolder is a plain holder that ties a depth and a label, which starts as an empty string,
/// to a CellFormatRecord target, with no checks on any of them.
/// </summary>
class PropertyHolder
{
    int depth;
    CellFormatRecord target;
    string label = string.Empty;
    //===============================================================
    public PropertyHolder()
    {
    }
    public int Depth
    {
        get
        {
            return depth;
        }
        set
        {
            depth = value;
        }
    }
    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }
    internal CellFormatRecord Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }
}
