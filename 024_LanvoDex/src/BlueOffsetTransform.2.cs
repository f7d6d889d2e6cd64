/// <summary>
/// Adds the parameter value times 255, converted to an integer, to a color's blue channel, leaving
/// alpha, red and green unchanged.
/// </summary>
internal class BlueOffsetTransform : ColorTransformBase
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.Alpha(), color.Red(), color.Green(), color.Blue() + ColorConverter.ToInt(255.0 * Parameter().Value()));
    }

    protected override ColorTransformBase CloneTransform()
    {
        return new BlueOffsetTransform();
    }
}
