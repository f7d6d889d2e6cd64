/// <summary>
/// Holds a rectangle and an ArrayList of items; Items() returns the list itself, so callers add to
/// it directly. ApplyVisitor hands the element to builder.Visit.
/// </summary>
internal class RegionElement : ContentElement {
    private System.Drawing.RectangleF bounds;
    private System.Collections.ArrayList items = new System.Collections.ArrayList();
    internal RegionElement(System.Drawing.RectangleF bounds) {
        SetBounds(bounds);
    }
    public System.Collections.ArrayList Items() {
        return items;
    }
    public System.Drawing.RectangleF Bounds() {
        return bounds;
    }
    public void SetBounds(System.Drawing.RectangleF value) {
        bounds = value;
    }
    public void ApplyVisitor(DocumentBuilder builder) {
        builder.Visit(this);
    }
}
