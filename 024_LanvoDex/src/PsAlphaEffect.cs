/// <summary>
/// Colour transform that keeps three channels and adds MathUtil.ajev of 255 × iqb().ailw() to the
/// third.
/// </summary>
internal class PsAlphaEffect : ColorTransformBase
{
	public override Color2 Transform(Color2 color)
	{
		return new Color2(color.aauv(), color.aauw(), color.aaux() + MathUtil.ajev(255d * iqb().ailw()), color.aauy());
	}
	protected override ColorTransformBase CreateInstance()
	{
		return new PsAlphaEffect();
	}
}
