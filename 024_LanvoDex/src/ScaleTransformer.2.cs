/// <summary>
/// Multiplies a colour's level by Amount.Value through TransformState while keeping its alpha;
/// Clone returns a new parameterless instance.
/// </summary>
internal class ScaleTransformer : TransformBase
{
    public ScaleTransformer()
    {
    }

    public override ArgbColor Transform(ArgbColor color)
    {
        TransformState state = new TransformState(color);
        state.Level = state.Level * Amount.Value;
        return new ArgbColor(color.Alpha, state.Color);
    }

    protected override TransformBase Clone()
    {
        return new ScaleTransformer();
    }



}
