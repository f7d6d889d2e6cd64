/// <summary>
/// Holds one integer id that can be read and replaced freely.
/// </summary>
internal class IdHolder
{
    private int id;

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
}
