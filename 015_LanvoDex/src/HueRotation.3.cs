internal class HueRotation : ColorFilter
{
	private Angle rotation;

	/// <summary>
	/// Returns the hue rotation angle.
	/// </summary>
	public Angle GetRotation()
	{
		return rotation;
	}

	/// <summary>
	/// Sets the hue rotation angle.
	/// </summary>
	public void SetRotation(Angle value)
	{
		rotation = value;
	}

	/// <summary>
	/// Applies filter to source color.
	/// </summary>
	/// <param name="color">Source color.</param>
	/// <returns>Resulting color.</returns>
	public override ArgbColor Apply(ArgbColor color)
	{
		HslColor hslColor = new HslColor(color);
		hslColor.SetHue(GetRotation().GetDegrees() / 360d);
		return new ArgbColor(color.GetAlpha(), hslColor.ToColor());
	}

	/// <summary>
	/// Create copy of object.
	/// </summary>
	public override Duplicable Copy()
	{
		HueRotation copy = new HueRotation();
		copy.SetRotation(GetRotation());
		return copy;
	}

	public HueRotation()
	{
	}
}
