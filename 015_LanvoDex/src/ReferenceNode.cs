internal partial class ReferenceNode : EffectBase, IStyleable {
    public ReferenceNode() {
    }
    public ReferenceNode(IColorScheme target) {
        this.target = target;
    }
    public IColorScheme Target {
        // Creates a HexColor on first access when no target is set, so Target never returns null
        // and Apply, Clone and CreateFor can use it directly.
        get {
            if (target == null) {
                target = new HexColor();
            }
            return target;
        }
        set { target = value; }
    }
    public override PsBrush CreateBrush(ChartElementLayout layout) {
        ArgbColor color = CreateFor(layout);
        return new SolidPaintBrush(color);
    }
    public override void Apply(IColorScheme scheme) {
        Target.Apply(scheme);
    }
    public override EffectBase Clone() {
        // Assigns the result of Target.Clone, so a missing target is first created as a HexColor.
        ReferenceNode clone = new ReferenceNode();
        clone.Target = Target.Clone();
        return clone;
    }
    public override ArgbColor CreateFor(ChartElementLayout layout) {
        return Target.Accumulate(layout.LayoutInfo, layout.Cache);
    }
}
