/// <summary>
/// Adds iku().aiew() to the sample's PointAngle aiyc value, then rebuilds the sample from its
/// unchanged aany() and the resulting aiyb().
/// </summary>
internal class Positioner : ColorEffect
{
	public override ColorSample __n4e07408562bedb8b60ce05c1(ColorSample sample)
	{
		PointAngle point = new PointAngle(sample);
		point.aiya(point.aiyc() + iku().aiew());
		return new ColorSample(sample.aany(), point.aiyb());
	}

	protected override ColorEffect __n4e07408562bedb8b60ce05c1()
	{
		return new Positioner();
	}
}
