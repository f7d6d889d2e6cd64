/// <summary>
/// Adds 0.5 to the builder's gja value and wraps results above 1.0 down by 1.0, so 0.7 becomes 0.2.
/// It then returns the rebuilt color.
/// </summary>
internal class RoundingConverter : AnnotationBase, IConverter
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		MatrixBuilder builder = new MatrixBuilder(color);
		double value = builder.gja() + 0.5;
		if (value > 1.0)
		{
			value -= 1.0;
		}
		builder.gjb(value);
		return builder.gjb();
	}

	public override IConverter __n4e07408562bedb8b60ce05c1()
	{
		return new RoundingConverter();
	}
}
