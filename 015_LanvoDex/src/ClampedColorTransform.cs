/// <summary>
/// Multiplies the second, third and fourth color components by the effect's value one at a time
/// through ScaleChannel, and keeps the first component unchanged.
/// </summary>
internal class ClampedColorTransform : Effect
{
	public ClampedColorTransform()
	{
	}

	public ClampedColorTransform(sprᾏ value)
	{
		this.ᜀ(value);
	}

	public override Argb Transform(Argb color)
	{
		int red = this.ScaleChannel(color.ᜃ());
		int green = this.ScaleChannel(color.ᜆ());
		int blue = this.ScaleChannel(color.ᜄ());
		return new Argb(color.ᜁ(), red, green, blue);
	}

	/// <summary>
	/// Converts the channel with ColorMath.ᜀ, multiplies it by the effect's value, passes the
	/// product to AngleMath.ᜁ with bounds 0.0 and 1.0, and converts the result back to an int with
	/// ColorMath.ᜀ.
	/// </summary>
	private int ScaleChannel(int channel)
	{
		double num = ColorMath.ᜀ(channel);
		num *= this.ᜂ().ᜀ();
		return ColorMath.ᜀ(AngleMath.ᜁ(num, 0.0, 1.0));
	}

	protected override Effect CloneEffect()
	{
		return new ClampedColorTransform();
	}
}
