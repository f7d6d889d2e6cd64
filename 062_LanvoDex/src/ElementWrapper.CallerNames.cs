// Property forms of the flow cursor's accessors, and the names its callers (ItemLocation) use:
// Reset = AddBlankItem (the slot's element is replaced by the placeholder), HasNext = HasCurrent,
// Element / GetElement = the element in the slot (the 062 copies of the element group name it so).
internal partial class ElementWrapper
{
    internal LayoutElement Item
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

    internal void Reset()
    {
        this.AddBlankItem();
    }

    internal bool HasNext()
    {
        return this.HasCurrent();
    }

    internal LayoutElement Element()
    {
        return this.GetCurrent();
    }

    internal LayoutElement GetElement()
    {
        return this.GetCurrent();
    }
}
