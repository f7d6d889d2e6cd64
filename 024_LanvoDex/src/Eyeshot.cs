/// <summary>
/// Defers measuring and bounds to the parent's layout, returning empty results when the parent has
/// none, so its clone needs no copied state. ScaleTransformer rescales only the height of bounds by
/// its factor. WidthFitPolicy matches a canvas when the target width fits within the canvas width.
/// </summary>
internal class InheritedLayout : Layout, IInheritedLayout {
    public override Extent Measure(LayoutContext context) {
        Layout parentLayout = context.GetParent().GetLayout();
        if (parentLayout != null) {
            return parentLayout.Measure(context);
        }
        return Extent.Empty();
    }
    public override void Accept(LayoutVisitor visitor) {
    }
    public override Layout Clone() {
        return new InheritedLayout();
    }
    public override Bounds GetBounds(LayoutContext context) {
        Layout parentLayout = context.GetParent().GetLayout();
        if (parentLayout == null) {
            return Bounds.Empty;
        }
        return parentLayout.GetBounds(context);
    }
    public InheritedLayout() : base() {
    }
}
internal class ScaleTransformer : Operator {
    public override Bounds Transform(Bounds bounds) {
        // Left, top and width pass through unchanged; for example, height 10 with factor 1.5
        // becomes rounded 15.
        return new Bounds(bounds.GetLeft(), bounds.GetTop(), bounds.GetWidth(), MathUtil.Round(bounds.GetHeight() * GetFactor().GetValue()));
    }
    protected override Operator Clone() {
        return new ScaleTransformer();
    }
    public ScaleTransformer() : base() {
    }
}
internal class WidthFitPolicy : SizePolicy {
    public WidthFitPolicy(Dimension first, Dimension second) : base(first, second) {
    }
    public override bool Matches(Canvas canvas) {
        // Equal widths count as a fit.
        return GetTarget().GetWidth() <= canvas.GetSize().Width;
    }
}
