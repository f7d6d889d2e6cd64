/// <summary>
/// A NodeFactory whose Clock returns ClockSource.GetEmpty() on every read.
/// </summary>
internal class EmptyNodeFactory : NodeFactory
{
    public override ClockSource Clock
    {
        get
        {
            return ClockSource.GetEmpty();
        }
    }
}
