/// <summary>
/// Holds two integers and a boolean, set once by the constructor and read by none of its members.
/// </summary>
internal class CellFlag
{
    private int first;
    private int second;
    private bool flag;

    public CellFlag(int first, int second, bool flag)
    {
        this.first = first;
        this.second = second;
        this.flag = flag;
    }
}
