/// <summary>
/// Rebuilds the input color, keeping three components and replacing the third with MathUtil.ᜂ(255 ×
/// this.ᜂ().ᜀ()).
/// </summary>
internal class AlphaTransform3 : spr⃑
{
	public override ColorValue2 Transform(ColorValue2 A_0)
	{
		return new ColorValue2(
			A_0.ᜁ(),
			A_0.ᜃ(),
			MathUtil.ᜂ(255d * this.ᜂ().ᜀ()),
			A_0.ᜄ());
	}

	protected override spr⃑ Clone()
	{
		return new AlphaTransform3();
	}
}
