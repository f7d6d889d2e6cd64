internal partial class ModelNode : IValueHolder
{
    private object value;
    private bool hasValue;
    private string name;
    private HostCollection children;
    private ModelNode parent;
    private bool isEnabled;
    private bool isLocked;

    /// <summary>
    /// The new node owns a fresh, empty children collection that is handed this node as its owner.
    /// It starts with hasValue true, an empty name, and both the enabled and locked flags off.
    /// </summary>
    internal ModelNode(ModelNode parent, object value)
    {
        this.parent = parent;
        this.value = value;
        children = new HostCollection(this);
        hasValue = true;
        name = "";
        IsEnabled(false);
        SetLocked(false);
    }

    public object GetValue()
    {
        return value;
    }

    public void SetValue(object value)
    {
        this.value = value;
    }

    public bool HasValue()
    {
        return hasValue;
    }

    public void SetHasValue(bool value)
    {
        hasValue = value;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public ItemList2 Children()
    {
        return children;
    }

    /// <summary>
    /// Returns the parent node given to the constructor, not an entry from Children(). It is null
    /// for a root created with a null parent.
    /// </summary>
    public IValueHolder GetChild()
    {
        return parent;
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void IsEnabled(bool value)
    {
        isEnabled = value;
    }

    public bool IsLocked()
    {
        return isLocked;
    }

    public void SetLocked(bool value)
    {
        isLocked = value;
    }

    /// <summary>
    /// The copy shares this node's parent and the same value reference, and carries over hasValue,
    /// name and the enabled flag. Its children collection is new and empty, and it comes out
    /// unlocked because only the constructor sets that flag.
    /// </summary>
    internal ModelNode Clone()
    {
        ModelNode copy = new ModelNode(parent, GetValue());
        copy.SetHasValue(HasValue());
        copy.SetName(GetName());
        copy.IsEnabled(IsEnabled());
        return copy;
    }
}
