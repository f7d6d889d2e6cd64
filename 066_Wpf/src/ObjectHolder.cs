/// <summary>
/// Wraps one object given at construction and returns that same reference from GetValue.
/// </summary>
class ObjectHolder
{
    private object obj;

    public ObjectHolder(object obj)
    {
        this.obj = obj;
    }

    public object GetValue()
    {
        return this.obj;
    }
}
