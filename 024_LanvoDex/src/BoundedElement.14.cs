/// <summary>
/// Wraps a PageElement, registers itself as that element's wrapper on construction, and copies the
/// element's bounds at that moment into a cache that callers can read or overwrite. Bounds and
/// Location always query the wrapped element live, so the cache can drift from them. Setting
/// Location does nothing, and the wrapper never reports itself hidden. Render draws the base
/// content, then adds a layer that fills the live bounds with a solid white brush.
/// </summary>
internal class BoundedElement : ElementBase
{
    private PageElement element;
    private System.Drawing.RectangleF cachedBounds;

    internal BoundedElement(PageElement element)
    {
        this.element = element;
        this.element.SetWrapper(this);
        this.cachedBounds = this.element.Bounds();
    }
    internal PageElement Element()
    {
        return this.element;
    }
    internal override void Render(DrawingContext context)
    {
        base.Render(context);
        Appearance appearance = Appearance.FromRectangle(this.Bounds());
        appearance.SetBrush(new SolidBrush(ArgbColor.White));
        context.AddLayer(appearance);
    }
    internal override System.Drawing.RectangleF Bounds()
    {
        return this.element.Bounds();
    }
    internal override System.Drawing.PointF Location()
    {
        return this.element.Bounds().Location;
    }
    internal override void Location(System.Drawing.PointF location)
    {
    }
    internal override bool IsHidden()
    {
        return false;
    }
    internal System.Drawing.RectangleF CachedBounds()
    {
        return this.cachedBounds;
    }
    internal void CachedBounds(System.Drawing.RectangleF value)
    {
        this.cachedBounds = value;
    }
}
