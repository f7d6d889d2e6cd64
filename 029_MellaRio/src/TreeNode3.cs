internal partial class TreeNode3 : IValueHolder
{
    private object value;
    private bool hasValue;
    private string name;
    private PageCollection2 items;
    private TreeNode3 parent;
    private bool isStandard;
    private bool isLocked;

    /// <summary>
    /// The node's collection is created with this node as its owner. hasValue starts as true, but
    /// the IsLocked(false) call right after sets it back to false, so HasValue() returns false on a
    /// new node.
    /// </summary>
    internal TreeNode3(TreeNode3 parent, object value)
    {
        this.parent = parent;
        this.value = value;
        this.items = new PageCollection2(this);
        this.hasValue = true;
        this.name = "";
        this.IsLocked(false);
        this.SetLocked(false);
    }
    //
    // 返回和设置对象的值。
    //
    public object Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
    public bool HasValue()
    {
        return this.hasValue;
    }
    /// <summary>
    /// This overload writes hasValue, not isLocked; only SetLocked changes isLocked.
    /// </summary>
    public void IsLocked(bool value)
    {
        this.hasValue = value;
    }
    public string GetName()
    {
        return this.name;
    }
    public void SetName(string value)
    {
        this.name = value;
    }
    public ItemList2 Info
    {
        get
        {
            return this.items;
        }
    }
    /// <summary>
    /// Returns the parent node given to the constructor.
    /// </summary>
    public IValueHolder GetChild()
    {
        return this.parent;
    }
    public bool IsStandard
    {
        get
        {
            return this.isStandard;
        }
        set
        {
            this.isStandard = value;
        }
    }
    public bool IsLocked()
    {
        return this.isLocked;
    }
    public void SetLocked(bool value)
    {
        this.isLocked = value;
    }
    /// <summary>
    /// The clone gets the same parent and the same value reference, and copies hasValue, the name
    /// and IsStandard. It gets a new collection of its own, and isLocked stays false.
    /// </summary>
    public TreeNode3 Clone()
    {
        TreeNode3 power = new TreeNode3(this.parent, this.Value);
        power.IsLocked(this.HasValue());
        power.SetName(this.GetName());
        power.IsStandard = this.IsStandard;
        return power;
    }
}
