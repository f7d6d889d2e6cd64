/// <summary>
/// Wraps the input in ColorChannels, stores wqk times ext().wcp() as wql, and returns a Brush2
/// built from color.qeo() and that wql value.
/// </summary>
internal class AlphaScaleEffect : ColorEffectBase
{
	public override Brush2 __n4e07408562bedb8b60ce05c1(Brush2 color)
	{
		ColorChannels c = new ColorChannels(color);

		c.wql(c.wqk() * ext().wcp());

		return new Brush2(color.qeo(), c.wql());
	}

	protected override ColorEffectBase __n4e07408562bedb8b60ce05c1()
	{
		return new AlphaScaleEffect();
	}
}
