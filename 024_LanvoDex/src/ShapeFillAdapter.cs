/// <summary>
/// Adds no behaviour; it passes the container to ControllerBase.
/// </summary>
internal class ShapeFillAdapter : ControllerBase
{
    public ShapeFillAdapter(Container container)
        : base(container)
    {
    }
}
