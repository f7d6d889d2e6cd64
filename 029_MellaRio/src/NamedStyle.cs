/// <summary>
/// Holds a name, the owning collection, an entry list and two flags that both start true. CopyFrom
/// takes the other style's name, flags and a fresh copy of its entries, but keeps this object's
/// owner. AddEntry wraps the kind and index in a CellReference2, caches the source data in it, and
/// appends it to the list.
/// </summary>
internal class NamedStyle {
    private string _cells;
    private ObjectNameCollection _rangeColumn;
    private EntryList6 _customStyle;
    private bool _locked = true;
    private bool _hidden = true;

    internal ObjectNameCollection Owner()
    {
        return _rangeColumn;
    }
    
    internal NamedStyle(ObjectNameCollection range, string cells) 
    {
        _cells = cells;
        _rangeColumn = range;
        _customStyle = new EntryList6(this);
    }
    
    internal void CopyFrom(NamedStyle lay)
    {
        _cells = lay._cells;
        _locked = lay._locked;
        _hidden = lay._hidden;
        _customStyle = new EntryList6(this);
        _customStyle.CopyEntries(lay._customStyle);
    }

    public string Name()
    {
        return _cells;
    }

    public EntryList6 Entries() 
    {
        return _customStyle;
    }
    
    internal void SetEntries(EntryList6 style)
    {
        _customStyle = style;
    }
    
    internal bool IsEnabled()
    {
        return _locked;
    }
    
    internal void SetIsEnabled(bool value)
    {
        _locked = value;
    }
    
    internal bool IsLocked()
    {
        return _hidden;
    }
    
    internal void SetIsLocked(bool value)
    {
        _hidden = value;
    }

    internal void AddEntry(CommentKind type, int dataIndex, CellFormat7 sourceData)
    {
        // SetEntries can store null, so the list is rebuilt here before use.
        if (_customStyle == null)
            _customStyle = new EntryList6(this);

        CellReference2 opt = new CellReference2(_customStyle, type);
        opt.Index = dataIndex;
        opt.CacheValue(sourceData);
        _customStyle.AddEntry(opt);
    }
}
