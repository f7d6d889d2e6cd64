/*
 * Keeps one ArrayList reference behind a getter and setter method pair; until the setter runs, the
 * getter returns null.
 */
#region


#endregion

/// <summary>
///     Holds a list of items.
/// </summary>
internal class ItemHolder
{
    #region Fields

    private System.Collections.ArrayList items;

    #endregion

    #region Methods

    internal System.Collections.ArrayList Items()
    {
        return items;
    }

    internal void Items(System.Collections.ArrayList value)
    {
        items = value;
    }

    #endregion
}
