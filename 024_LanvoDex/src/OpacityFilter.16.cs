/// <summary>
/// Scales a color's intensity by Amount.Value through a MatrixBuilder and keeps the original alpha;
/// CreateNew returns a fresh filter.
/// </summary>
internal class OpacityFilter : ColorFilter
{
	public override ArgbColor ApplyAlpha(ArgbColor color)
	{
        MatrixBuilder builder = new MatrixBuilder(color);
        builder.Intensity = builder.Intensity * this.Amount.Value;
        return new ArgbColor(color.Alpha, builder.ToRgb());
	}

	protected override ColorFilter CreateNew()
	{
        return new OpacityFilter();
	}
}
