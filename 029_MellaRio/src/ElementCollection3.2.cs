using System.Collections;

/// <summary>
/// Kind with a list of items
/// </summary>
internal partial class ElementCollection3
{
#if MELLARIO_PATHSEGMENTS_UNUSED // the path segment list (kind + item list): its constructors are called only by RasterCommandWriter (out), Sheet/Items read by no file; SegmentKind2 held nowhere
    private SegmentKind2 _sheet;

    private ArrayList _items;

    public ElementCollection3(SegmentKind2 sheet)
    {
        _sheet = sheet;
        _items = new ArrayList(4);
    }

    public ElementCollection3(SegmentKind2 sheet, ArrayList items)
    {
        _sheet = sheet;
        if (items != null)
        {
            _items = (ArrayList)items.Clone();
            return;
        }
        _items = new ArrayList(4);
    }

    public SegmentKind2 Sheet
    {
        get
        {
            return _sheet;
        }
    }

    public ArrayList Items
    {
        get
        {
            return _items;
        }
    }
#endif
}
