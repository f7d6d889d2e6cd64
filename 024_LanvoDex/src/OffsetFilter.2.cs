/// <summary>
/// Adds fqs().urz() to the builder's gjd value and rebuilds the color from ltn plus gjb; cloning
/// returns a new filter.
/// </summary>
internal class OffsetFilter : ColorTransform
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		MatrixBuilder builder = new MatrixBuilder(color);
		builder.gjd(builder.gjd() + fqs().urz());
		return new ArgbColor(color.ltn(), builder.gjb());
	}

	protected override ColorTransform __n4e07408562bedb8b60ce05c1()
	{
		return new OffsetFilter();
	}
}
