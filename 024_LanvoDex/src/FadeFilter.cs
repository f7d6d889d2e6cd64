/// <summary>
/// Effect that adds the parameter value, scaled by 255, to each color's alpha, keeping red, green
/// and blue unchanged.
/// </summary>
internal class FadeFilter : Effect {
    public override Color2 Apply(Color2 color) {
        // A parameter value of 1 adds 255 to alpha, and 0 leaves it as it was.
        return new Color2(color.GetR(), color.GetG(), color.GetB(), color.GetA() + AngleConverter.ToInt(255d * GetParameter().GetValue()));
    }
    protected override Effect CreateInstance() {
        return new FadeFilter();
    }
    public FadeFilter() {
    }
}
