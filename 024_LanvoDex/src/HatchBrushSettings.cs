/// <summary>
/// Builds a hatch-pattern fill from a hatch style and two brushes, each created as a default
/// BrushData the first time it is read. A fill resolves both brushes against the render context's
/// bounds and transform, then passes the secondary state before the primary to PatternFill. Merging
/// pushes one brush state into both brushes. Cloning copies the style and clones each brush, so the
/// copy does not share brush objects with the original.
/// </summary>
internal class HatchBrushSettings : EffectBase, IBrushFactory {
    private System.Drawing.Drawing2D.HatchStyle hatchStyle;
    private BrushState primaryBrush;
    private BrushState secondaryBrush;

    public System.Drawing.Drawing2D.HatchStyle HatchStyle {
        get {
            return hatchStyle;
        }
        set {
            hatchStyle = value;
        }
    }

    public BrushState PrimaryBrush {
        get {
            // Reading a null brush creates and stores a default one, so this getter never returns
            // null; assigning null just means a new default is created on the next read.
            if (primaryBrush == null) {
                primaryBrush = new BrushData();
            }
            return primaryBrush;
        }
        set {
            primaryBrush = value;
        }
    }

    public BrushState SecondaryBrush {
        get {
            if (secondaryBrush == null) {
                secondaryBrush = new BrushData();
            }
            return secondaryBrush;
        }
        set {
            secondaryBrush = value;
        }
    }

    public override FillOperation CreateFill(RenderContext context) {
        GraphicsState secondary = GetSecondaryState(context);
        GraphicsState primary = GetPrimaryState(context);
        return new PatternFill(HatchStyle, secondary, primary);
    }

    private GraphicsState GetSecondaryState(RenderContext context) {
        return SecondaryBrush.CreateState(context.GetBounds(), context.GetTransform());
    }

    private GraphicsState GetPrimaryState(RenderContext context) {
        return PrimaryBrush.CreateState(context.GetBounds(), context.GetTransform());
    }

    public override void MergeFrom(BrushState state) {
        SecondaryBrush.Merge(state);
        PrimaryBrush.Merge(state);
    }

    public override EffectBase Clone() {
        HatchBrushSettings copy = new HatchBrushSettings();
        copy.HatchStyle = HatchStyle;
        copy.PrimaryBrush = PrimaryBrush.Clone();
        copy.SecondaryBrush = SecondaryBrush.Clone();
        return copy;
    }

    /// <summary>
    /// The offset comes from the secondary brush alone; the primary brush is not resolved here.
    /// </summary>
    public override GraphicsState GetOffset(RenderContext context) {
        GraphicsState secondary = GetSecondaryState(context);
        return secondary;
    }
}
