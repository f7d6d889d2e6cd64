/// <summary>
/// Holds the object passed at construction; GetValue returns it.
/// </summary>
internal class ValueHolder
{
    public ValueHolder(object obj)
    {
        this.obj = obj;
    }

    private object obj;

    public object GetValue()
    {
        return obj;
    }
}
