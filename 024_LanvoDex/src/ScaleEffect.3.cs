/// <summary>
/// Builds a PolarPoint from the color, applies iax().afcn() through afvd, and returns a BoundColor
/// that keeps ydc and takes the rest from afve.
/// </summary>
internal class ScaleEffect : ShapeEffectBase
{
	public override BoundColor __n4e07408562bedb8b60ce05c1(BoundColor color)
	{
		PolarPoint h = new PolarPoint(color);
		h.afvd(iax().afcn());
		return new BoundColor(color.ydc(), h.afve());
	}
	
	protected override ShapeEffectBase __n4e07408562bedb8b60ce05c1()
	{
		return new ScaleEffect();
	}
}
