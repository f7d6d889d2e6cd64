internal partial class ConditionalFormat
{
    private string title;
    private Container parent;
    private CellList2 conditions;
    /// <summary>
    /// Both flags start true, so a new format is enabled and active until it is set otherwise.
    /// </summary>
    private bool isEnabled = true;
    private bool isActive = true;

    /// <summary>
    /// Starts with an empty condition list owned by this instance.
    /// </summary>
    internal ConditionalFormat( Container parent, string title )
    {
        this.title = title;
        this.parent = parent;
        conditions = new CellList2( this );
    }

    internal Container Parent
    {
        get
        {
            return parent;
        }
    }

    /// <summary>
    /// Parent is not copied; the list is replaced with a new one owned by this instance before it
    /// is filled from the source, so the two formats don't share one list object.
    /// </summary>
    internal void CopyFrom( ConditionalFormat source )
    {
        this.title = source.title;
        isEnabled = source.isEnabled;
        isActive = source.isActive;
        conditions = new CellList2( this );
        conditions.CopyFrom( source.conditions );
    }

    public string Title
    {
        get
        {
            return title;
        }
    }

    public CellList2 Conditions
    {
        get
        {
            return conditions;
        }
    }

    /// <summary>
    /// Stores the given list as is, with no copy; a null value is tolerated later by AddCondition.
    /// </summary>
    internal void SetConditions( CellList2 value )
    {
        conditions = value;
    }

    internal bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    internal bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
        }
    }

    /// <summary>
    /// Recreates the list if SetConditions left it null, then builds a cursor over it for key, sets
    /// its index and stages shape before adding the entry.
    /// </summary>
    internal void AddCondition( CellKey key, int index, CellFormat7 shape )
    {
        if (conditions == null)
        {
            conditions = new CellList2( this );
        }
        ItemCursor cursor = new ItemCursor( this.conditions, key );
        cursor.Index = index;
        cursor.PendingItem(shape);
        conditions.AddEntry( cursor );
    }
}
