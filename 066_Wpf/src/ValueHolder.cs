/// <summary>
/// Holds the object passed at construction.
/// </summary>
internal class ValueHolder
{
    object _sender;

    #region Initialize

    public ValueHolder(object sender) { _sender = sender; }

    #endregion

    #region Method

    public object Value
    {
        get
        {
            return _sender;
        }
    }

    #endregion
}
