/// <summary>
/// Wraps a PenStyle whose color comes from the owner font reference, exposing the pen as an untyped
/// Border and its width as Width, so a Width change goes straight to the pen.
/// </summary>
internal class ElementBorderWrapper : ElementBorder {
    private readonly FontReference owner;
    private PenStyle pen;
    public ElementBorderWrapper(FontReference owner) {
        this.owner = owner;
        // Both constructors pass the owner and 1 to BorderHelper.GetColor; this one leaves the
        // width to PenStyle's default.
        pen = new PenStyle(BorderHelper.GetColor(owner, 1d));
    }
    public ElementBorderWrapper(FontReference owner, float width) {
        this.owner = owner;
        pen = new PenStyle(BorderHelper.GetColor(owner, 1d), width);
    }
    public object Border {
        get { return pen; }
        // The setter casts, so any object that is not a PenStyle throws InvalidCastException.
        set { pen = (PenStyle)value; }
    }
    public FontReference Owner {
        get { return owner; }
    }
    public float Width {
        get { return pen.Width; }
        set { pen.Width = value; }
    }
}
