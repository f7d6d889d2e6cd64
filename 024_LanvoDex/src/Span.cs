/// <summary>
/// Records a start, a length and a flag, set only by the constructor.
/// </summary>
internal class Span
{
    private int start;
    private int length;
    private bool flag;

    public Span(int start, int length, bool flag)
    {
        this.start = start;
        this.length = length;
        this.flag = flag;
    }
}
