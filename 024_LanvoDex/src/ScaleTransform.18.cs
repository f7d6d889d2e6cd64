/*
 * Scales a measure's width by this filter's factor and rounds the product; copies are fresh
 * instances.
 */
using LanvoDex;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ScaleTransform : ColorFilter2
{
	public override Measure Scale(Measure A_0)
	{
		return new Measure(MathUtil.Round(A_0.Width() * GetFactor().Value()), A_0);
	}

	protected override ColorFilter2 CreateCopy()
	{
		return new ScaleTransform();
	}
}
