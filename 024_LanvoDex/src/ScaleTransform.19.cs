/// <summary>
/// Builds a new sprḉ with its ᜄ() component scaled by this.ᜂ().ᜀ(), copying the other components.
/// </summary>
internal class ScaleTransform : ColorFilterBase2
{
	public override sprḉ Scale(sprḉ color)
	{
		return new sprḉ(color.ᜁ(), color.ᜃ(), color.ᜆ(), ColorMath.ᜂ(color.ᜄ() * this.ᜂ().ᜀ()));
	}

	protected override ColorFilterBase2 Clone()
	{
		return new ScaleTransform();
	}
}
