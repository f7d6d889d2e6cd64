/// <summary>
/// Returns a new sample built from the input's yry value and a point whose aglr component is
/// shifted by igo().afsy().
/// </summary>
internal class PositionAdjuster : Transform2
{
	public override Sample Transform(Sample sample)
	{
		spr4293 point = new spr4293(sample);
		point.aglp(point.aglr() + this.igo().afsy());
		return new Sample(sample.yry(), point.aglq());
	}

	protected override Transform2 Clone()
	{
		return new PositionAdjuster();
	}

	public PositionAdjuster()
	{
	}
}
