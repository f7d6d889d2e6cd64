/// <summary>
/// Holds a mutable integer position that starts at zero and has no bounds checks.
/// </summary>
internal class Cursor3
{
    private int position;

    public int Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }
}
