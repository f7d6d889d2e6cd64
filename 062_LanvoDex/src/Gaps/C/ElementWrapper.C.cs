// Property forms of the flow cursor's accessors, as its callers (ItemLocation) use them.
internal partial class ElementWrapper
{
    internal LayoutItem Item
    {
        get { return this.GetCurrent(); }
        set { this.SetCurrent(value); }
    }

    internal int Row
    {
        get { return this.GetRow(); }
    }

    internal int Column
    {
        get { return this.GetColumn(); }
    }
}
