/// <summary>
/// Holds a position and an active flag, set only by the constructor.
/// </summary>
internal class Marker3
{
    private int position;
    private bool active;

    public Marker3(int position, bool active)
    {
        this.position = position;
        this.active = active;
    }
}
