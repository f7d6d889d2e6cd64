/// <summary>
/// Holds one object given at construction, which GetValue returns; the field is never reassigned
/// afterwards.
/// </summary>
internal class DrawingState
{
    private object value;
    public DrawingState(object value)
    {
        this.value = value;
    }
    public object GetValue()
    {
        return value;
    }
}
