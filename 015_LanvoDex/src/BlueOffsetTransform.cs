#pragma warning disable
/// <summary>
/// A class represents a blue channel offset morph.
/// </summary>
internal class BlueOffsetTransform : TransformBase
{
	/// <summary>
	/// Override the base morph to apply the effect.
	/// </summary>
	/// <param name="input">Input color.</param>
	/// <returns>Color after modification.</returns>
	public override Color Apply(Color input)
	{
		return new Color(input.ᜁ(), input.ᜃ(), input.ᜆ(), input.ᜄ() + ColorMath.ᜂ(255.0 * ᜂ().ᜀ()));
	}

	/// <summary>
	/// Clone a new morph with the same properties.
	/// </summary>
	/// <returns>New morph.</returns>
	protected override TransformBase Clone()
	{
		return new BlueOffsetTransform();
	}
}
#pragma warning restore
