internal class AlphaFade : ColorEffect {
    public override Color Apply(Color color) {
        return new Color(color.GetKind(), ColorMath.Clamp(color.GetAlpha() * GetAmount().GetValue()), color.GetValues(), color.GetTag());
    }
    protected override ColorEffect Clone() {
        return new AlphaFade();
    }
    public AlphaFade() {
    }
}
