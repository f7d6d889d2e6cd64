/// <summary>
/// Host-bound component holding a single replaceable IStyleValue target.
/// </summary>
internal class LinkedElement : ComponentBase2
{
    private IStyleValue target;

    public LinkedElement(Host host) : base(host)
    {
    }

    public IStyleValue Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }
}
