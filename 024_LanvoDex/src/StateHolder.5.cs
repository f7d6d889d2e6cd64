/// <summary>
/// Holds one integer, read and written through Value; it starts at zero.
/// </summary>
internal class StateHolder
{
    private int value;

    public int Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }

    public StateHolder()
    {
    }
}
