/// <summary>
/// Presents an ElementBox as a page element that cannot be moved, and makes itself the box's owner
/// when it is constructed. Bounds and Location are read from the box on every access. Drawing runs
/// the base drawing first, then adds a background-colored rectangle over those bounds.
/// </summary>
internal class BoxElement : PageElement
{
    private ElementBox box;

    /// <summary>
    /// Bounds captured at construction. Bounds keeps following the box, but this value stays fixed
    /// until a caller reassigns it.
    /// </summary>
    private System.Drawing.RectangleF originalBounds;

    internal BoxElement(ElementBox elementBox)
    {
        this.box = elementBox;
        this.box.SetOwner(this);
        this.originalBounds = this.box.GetBounds();
    }

    internal override void Draw(RenderContext context)
    {
        base.Draw(context);
        RectangleNode shape = RectangleNode.Create(this.Bounds);
        shape.SetBrush(new SolidColorBrush(Color.Background));
        context.Add(shape);
    }

    internal ElementBox Box
    {
        get
        {
            return this.box;
        }
    }

    internal override System.Drawing.RectangleF Bounds
    {
        get
        {
            return this.box.GetBounds();
        }
    }

    internal override System.Drawing.PointF Location
    {
        get
        {
            return this.box.GetBounds().Location;
        }
        set
        {
        }
    }

    internal override bool IsMovable
    {
        get
        {
            return false;
        }
    }

    internal System.Drawing.RectangleF OriginalBounds
    {
        get
        {
            return this.originalBounds;
        }
        set
        {
            this.originalBounds = value;
        }
    }
}
