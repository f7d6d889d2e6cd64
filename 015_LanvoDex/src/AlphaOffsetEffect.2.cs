/// <summary>
/// Copies a Brush2, keeping its first three components and adding AngleMath.wqf of 255 times
/// ext().wcp() to the fourth.
/// </summary>
internal class AlphaOffsetEffect : ColorEffectBase
{
	public override Brush2 __n4e07408562bedb8b60ce05c1(Brush2 color)
	{
		return new Brush2(color.qeo(), color.qep(), color.qeq(), color.qer() + AngleMath.wqf(255d * ext().wcp()));
	}

	protected override ColorEffectBase __n4e07408562bedb8b60ce05c1()
	{
		return new AlphaOffsetEffect();
	}
}
