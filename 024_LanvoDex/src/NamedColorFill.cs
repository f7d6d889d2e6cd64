/// <summary>
/// A color fill that resolves to the color NamedColors.FromName gives for its stored name, ignoring
/// the render context; Clone copies the name, then base state through CopyTo.
/// </summary>
internal class NamedColorFill : ColorFill {
    public NamedColorFill() {
    }
    public NamedColorFill(string name) {
        this.name = name;
    }
    /// <summary>
    /// A null name becomes an empty string on first read, so Resolve and Clone never pass null on.
    /// </summary>
    public string Name() {
        if (name == null) {
            name = string.Empty;
        }
        return name;
    }
    public void SetName(string value) {
        name = value;
    }
    protected override ArgbColor Resolve(RenderContext context) {
        return NamedColors.FromName(Name());
    }
    public override Brush Clone() {
        NamedColorFill clone = new NamedColorFill();
        clone.SetName(Name());
        CopyTo(clone);
        return clone;
    }
}
