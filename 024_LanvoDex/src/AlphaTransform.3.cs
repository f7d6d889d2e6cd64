/// <summary>
/// Builds a new color keeping the input's other components and replacing the third with
/// AngleMath.ᜂ(255 * this.ᜂ().ᜀ()).
/// </summary>
internal class AlphaTransform : ColorFilter
{
	public override ColorValue Transform(ColorValue color)
	{
		return new ColorValue(color.ᜁ(), color.ᜃ(), AngleMath.ᜂ(255.0 * this.ᜂ().ᜀ()), color.ᜄ());
	}

	protected override ColorFilter Clone()
	{
		return new AlphaTransform();
	}

	public AlphaTransform()
	{
	}
}
