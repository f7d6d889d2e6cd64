/// <summary>
/// Makes a new point from the input point and the parameter value times 255, rounded.
/// </summary>
internal class OpacityEffect2 : Filter
{
	public override Point Apply(Point A_0)
	{
		return new Point(AngleMath.Round(255.0 * GetParameter().GetValue()), A_0);
	}

	protected override Filter Clone()
	{
		return new OpacityEffect2();
	}
}
