#pragma warning disable
/// <summary>
/// A class represents a luminance modulate morph.
/// </summary>
internal class LuminanceModTransform : TransformBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="LuminanceModTransform" /> class.
	/// </summary>
	public LuminanceModTransform()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LuminanceModTransform" /> class.
	/// </summary>
	/// <param name="luminanceMod">The luminance mod.</param>
	public LuminanceModTransform(sprỞ luminanceMod)
	{
		ᜀ(luminanceMod);
	}

	/// <summary>
	/// Override the base morph to apply morph.
	/// </summary>
	/// <param name="input">Input color.</param>
	/// <returns>Color after apply modification.</returns>
	public override Color Apply(Color input)
	{
		int r = ScaleChannel(input.ᜃ());
		int g = ScaleChannel(input.ᜆ());
		int b = ScaleChannel(input.ᜄ());

		return new Color(input.ᜁ(), r, g, b);
	}

	private int ScaleChannel(int c)
	{
		var d = (double)sprᯨ.ᜀ(c);
		d *= ᜂ().ᜀ();
		return sprᯨ.ᜀ(ColorMath.ᜁ(d, 0, 1));
	}

	/// <summary>
	/// Clone a new morph with the same properties.
	/// </summary>
	/// <returns>New morph.</returns>
	protected override TransformBase Clone()
	{
		return new LuminanceModTransform();
	}
}
#pragma warning restore
