/// <summary>
/// Carries a drawing shape together with its layout data: a size override, a width, optional image
/// bytes, display flags, a polygon format and a bounds rectangle. Constructors chain so that width
/// defaults to the shape's width and is replaced only by a positive argument. ShapeBoundsCalculator
/// reads Shape and Size from it, and an empty Size tells that code to use the shape's own
/// SizeInPoints.
/// </summary>
internal class ShapeNode2 : DrawableElement {
    private float width;
    private byte[] imageData;
    private bool isInline;
    private bool isRotated;
    private bool isVisible;
    private bool isFilled;
    private bool isHiddenFlag;
    private WelriTec.Fields.Shape.ShapeBase shape;
    private Polygon format;
    /// <summary>
    /// Empty means no override; ShapeBoundsCalculator then takes the shape's SizeInPoints instead
    /// of transforming this size.
    /// </summary>
    private System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
    private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;

    /// <summary>
    /// A null shape throws at once, so every constructor chained through here always holds a shape.
    /// </summary>
    internal ShapeNode2(WelriTec.Fields.Shape.ShapeBase shape) {
        if (shape == null) {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 10));
        }
        this.shape = shape;
        width = (float)shape.Width;
    }

    internal ShapeNode2(WelriTec.Fields.Shape.ShapeBase shape, System.Drawing.SizeF size) : this(shape) {
        this.size = size;
    }

    /// <summary>
    /// A zero or negative width is ignored, keeping the width taken from the shape.
    /// </summary>
    internal ShapeNode2(WelriTec.Fields.Shape.ShapeBase shape, System.Drawing.SizeF size, float width) : this(shape, size) {
        if (width > 0f) {
            this.width = width;
        }
    }

    /// <summary>
    /// This constructor does not chain to the shape constructor, so the shape stays null and width
    /// stays 0 unless a positive value is given.
    /// </summary>
    internal ShapeNode2(System.Drawing.SizeF size, float width) {
        this.size = size;
        if (width > 0f) {
            this.width = width;
        }
    }

    internal ShapeNode2(WelriTec.Fields.Shape.ShapeBase shape, System.Drawing.SizeF size, float width, byte[] imageData, bool isVisible, bool isInline, bool isFilled, bool isRotated) : this(shape, size, width) {
        this.imageData = imageData;
        this.isVisible = isVisible;
        this.isInline = isInline;
        this.isFilled = isFilled;
        this.isRotated = isRotated;
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy: the clone shares the shape, the image byte array and
    /// the format polygon with the original.
    /// </summary>
    internal ShapeNode2 Clone() {
        return (ShapeNode2)MemberwiseClone();
    }

    internal float Width() {
        return width;
    }

    public System.Drawing.RectangleF Bounds() {
        return bounds;
    }

    public void Bounds(System.Drawing.RectangleF value) {
        bounds = value;
    }

    internal WelriTec.Fields.Shape.ShapeBase Shape() {
        return shape;
    }

    internal System.Drawing.SizeF Size() {
        return size;
    }

    internal void Size(System.Drawing.SizeF value) {
        size = value;
    }

    internal bool IsHiddenFlag() {
        return isHiddenFlag;
    }

    internal bool IsFilled() {
        return isFilled;
    }

    internal bool IsVisible() {
        return isVisible;
    }

    internal bool IsRotated() {
        return isRotated;
    }

    internal bool IsInline() {
        return isInline;
    }

    internal byte[] ImageData() {
        return imageData;
    }

    internal Polygon Format() {
        return format;
    }

    internal void Format(Polygon value) {
        format = value;
    }

    /// <summary>
    /// Both of these methods always return false, whatever the node's fields hold.
    /// </summary>
    internal bool HasTextWrap() {
        return false;
    }

    internal bool IsEmbedded() {
        return false;
    }
}
