/// <summary>
/// A ComponentBase2 subclass that only passes its host to the base.
/// </summary>
internal class SimpleRenderer : ComponentBase2
{
    public SimpleRenderer(Host host)
        : base(host)
    {
    }
}
