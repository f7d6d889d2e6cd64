/*
 * Holds one parsed array entry as a value object, an integer position and an item type, each read
 * and written through a pair of same-named get and set methods.
 */
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ArrayItem
{
    #region Fields

    private object value;
    /// <summary>
    /// Chosen by ArrayItemScanner.FindToken from the token it finds, and unchanged when no token is
    /// found.
    /// </summary>
    private ArrayItemTypeEnum itemType;
    private int position;
    #endregion

    #region Properties

    public object Value()
    {
        return value;
    }

    public void Value(object A_0)
    {
        value = A_0;
    }

    public int Position()
    {
        return position;
    }

    public void Position(int A_0)
    {
        position = A_0;
    }

    public ArrayItemTypeEnum ItemType()
    {
        return itemType;
    }

    public void ItemType(ArrayItemTypeEnum A_0)
    {
        itemType = A_0;
    }
    #endregion
}
