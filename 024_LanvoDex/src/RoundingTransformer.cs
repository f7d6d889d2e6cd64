/*
 * Adds 0.5 to the coordinate's AngleValue aieh() value, wraps it past 1.0 and returns the rebuilt
 * coordinate; the parameterless override returns a fresh instance.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
internal class RoundingTransformer : ProcessorBase, IProcessor
{
	public override Coordinate __n4e07408562bedb8b60ce05c1(Coordinate A_0)
	{
		AngleValue angle = new AngleValue(A_0);
		double shifted = angle.aieh() + 0.5;
		// Only values above 1.0 wrap: 0.7 gives 1.2, then 0.2, while 0.5 gives exactly 1.0, which
		// is kept.
		if (shifted > 1.0)
		{
			shifted -= 1.0;
		}
		angle.aieh(shifted);
		return angle.aiej();
	}

	public override IProcessor __n4e07408562bedb8b60ce05c1()
	{
		return new RoundingTransformer();
	}

	public RoundingTransformer()
	{
	}
}
