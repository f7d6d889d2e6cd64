/// <summary>
/// Collection of cell items.
/// </summary>
internal class TypedItemCollection : ObjectCollection
{
    #region Get and Set

    /// <summary>
    /// Gets the <see cref="CellItem"/> at the specified index.
    /// </summary>
    /// <value></value>
    public new CellItem this[int index]
    {
        get { return (CellItem)base[index]; }
    }
    #endregion
}
