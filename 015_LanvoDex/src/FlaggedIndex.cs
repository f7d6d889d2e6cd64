/// <summary>
/// Pairs an integer with a boolean; no member reads either field.
/// </summary>
internal class FlaggedIndex
{
    private int index;
    private bool flag;

    public FlaggedIndex(int index, bool flag)
    {
        this.index = index;
        this.flag = flag;
    }
}
