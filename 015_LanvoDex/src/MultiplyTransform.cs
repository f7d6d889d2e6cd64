#pragma warning disable
/// <summary>
/// A class represents a morph that multiplies a component of the color in HSL space.
/// </summary>
internal class MultiplyTransform : TransformBase
{
	/// <summary>
	/// Override the base morph to apply the effect.
	/// </summary>
	/// <param name="input">Input color.</param>
	/// <returns>Color after modification.</returns>
	public override Color Apply(Color input)
	{
		HslColor hls = new HslColor(input);
		hls.ᜂ(hls.ᜂ() * ᜂ().ᜀ());
		return new Color(input.ᜁ(), hls.ᜁ());
	}

	/// <summary>
	/// Clone a new morph with the same properties.
	/// </summary>
	/// <returns>New morph.</returns>
	protected override TransformBase Clone()
	{
		return new MultiplyTransform();
	}
}
#pragma warning restore
