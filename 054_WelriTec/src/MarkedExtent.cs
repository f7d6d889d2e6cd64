/// <summary>
/// Extends Range2 with a boolean mark, passing start and end to the base constructor.
/// </summary>
internal class MarkedExtent : Range2
{
    internal bool IsMarked;

    internal MarkedExtent(int start, int end, bool isMarked) : base(start, end)
    {
        this.IsMarked = isMarked;
    }
}
