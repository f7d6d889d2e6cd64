/// <summary>
/// A NodeFactory whose Clock returns ClockSource.GetRoot() on every read.
/// </summary>
internal class RootNodeFactory : NodeFactory
{
    public override ClockSource Clock
    {
        get
        {
            return ClockSource.GetRoot();
        }
    }
}
