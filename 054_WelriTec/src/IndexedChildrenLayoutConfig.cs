/// <summary>
/// Extends ChildrenLayoutConfig with an index and leading and trailing flags. Each is a plain
/// read-write property with no validation. The index starts at -1 and both flags start false until
/// a caller sets them, and the direction goes straight to the base constructor.
/// </summary>
internal class IndexedChildrenLayoutConfig : ChildrenLayoutConfig
{
    private bool isLeading;
    private bool isTrailing;
    public int Index2
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }
    public bool IsLeading2
    {
        get
        {
            return isLeading;
        }
        set
        {
            isLeading = value;
        }
    }
    public bool IsTrailing2
    {
        get
        {
            return isTrailing;
        }
        set
        {
            isTrailing = value;
        }
    }
    private int index = -1;
    public IndexedChildrenLayoutConfig( Spire.Layouting.ChildrenLayoutDirection direction)
        : base( direction)
    {
    }
}
