/// <summary>
/// Adds the argument's value to the colour's level and rebuilds the colour with its original alpha;
/// CreateNew returns a fresh instance.
/// </summary>
internal class OffsetTransform : TransformBase
{
    public override ArgbColor Transform(ArgbColor color)
    {
        TransformState state = new TransformState(color);
        state.Level = state.Level + Argument.Value;
        return new ArgbColor(color.Alpha, state.Color);
    }

    protected override TransformBase CreateNew()
    {
        return new OffsetTransform();
    }
}
