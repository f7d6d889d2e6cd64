/// <summary>
/// Collects CSS Declarations in a private list, in the order they were added. Every add path (the
/// public Add, the explicit interface Add and AddRange) goes through the virtual AddItem, so a
/// subclass can filter or redirect entries in one place. The list can be copied into an ItemRef or
/// printed as text separated by spaces.
/// </summary>
internal abstract class PropertyList : IPropertyCollection
{
    public void Add(Declaration declaration)
    {
        this.AddItem(declaration);
    }
    #region IPropertyCollection Members

    void IPropertyCollection.Add(Declaration newValue)
    {
        this.Add(newValue);
    }

    #endregion

    public void AddRange(System.Collections.Generic.IList<Declaration> propertyValues)
    {
        foreach (var item in propertyValues)
        {
            this.Add(item);
        }
    }

    /// <summary>
    /// The default storage appends without any check, so duplicates are kept.
    /// </summary>
    protected virtual void AddItem(Declaration declaration)
    {
        this._items.Add(declaration);
    }

    #region [ Count ]

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return this._items.Count;
    }

    int IPropertyCollection.Count()
    {
        return this.Count();
    }

    #endregion

    #region [ Items ]

    readonly System.Collections.Generic.List<Declaration> _items = new System.Collections.Generic.List<Declaration>();

    internal ItemRef ToPropertyGroup()
    {
        var list = new ItemRef();

        foreach (var i in _items)
        {
            list.Add(i);
        }

        return list;
    }

    #endregion

    public override string ToString()
    {
        if (this._items.Count == 0)
            return string.Empty;

        var sbValues = new System.Text.StringBuilder();

        foreach (var value in this._items)
        {
            sbValues.Append(value + " ");
        }


        // Drops the trailing space: items "a" and "b" build "a b " of length 4, and ToString(0, 3)
        // gives "a b". The empty check above prevents a length of -1 here.
        return sbValues.ToString(0, sbValues.Length - 1);
    }
}
