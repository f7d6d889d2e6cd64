using WelriTec.Formatting;

/// <summary>
/// Collection of cell formats.
/// </summary>
internal class CellFormatCollection : ObjectCollection, ICellFormatCollection
{
    #region Get and Set

    /// <summary>
    /// Gets or sets the <see cref="CellFormat"/> at the specified index.
    /// </summary>
    /// <value></value>
    public new CellFormat this[int index]
    {
        get { return (CellFormat)base[index]; }
        set { base[index] = value; }
    }
    #endregion

    #region Internal Methods

    ///<summary>
    /// Determines whether any cell format of the collection matches the specified value.
    ///</summary>
    ///<param name="index">The value to check.</param>
    ///<returns>
    /// <b>True</b> if a cell format matches; otherwise, <b>false</b>.
    ///</returns>
    internal bool ContainsCellWidth(int index)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].gth(index))
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region Clone Members

    /// <summary>
    /// Gets a value indicating whether this instance is empty; always <c>false</c>.
    /// </summary>
    public bool IsEmpty
    {
        get { return false; }
    }

    /// <summary>
    /// Clones the collection together with its cell formats.
    /// </summary>
    /// <returns></returns>
    public ICellFormatCollection CloneCells()
    {
        CellFormatCollection pCol = new CellFormatCollection();
        for (int i = 0; i < this.Count; i++)
        {
            pCol.Add(this[i].Clone());
        }
        return pCol;
    }
    #endregion
}
