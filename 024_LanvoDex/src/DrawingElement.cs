/// <summary>
/// Adds no behaviour of its own and only passes the element context to the base constructor.
/// </summary>
internal class DrawingElement : DrawingElementBase
{
    public DrawingElement(ElementContext Context)
        : base(Context)
    {
    }
}
