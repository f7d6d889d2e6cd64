/// <summary>
/// The constructor argument is not stored, so GetValue returns the field's default.
/// </summary>
internal class ValueHolder
{
    public ValueHolder(object obj)
    {

    }

    private object obj;

    public object GetValue()
    {
        return obj;
    }
}
