/*
 * Shifts a colour's hue by a settable angle through HSL, keeping the input's alpha, and Clone
 * makes a new transform with the same offset.
 */
using FenteRa.Graphics;

internal class RotateTransform : ColorTransform
{
	private Angle offset;

	public Angle Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public override ArgbColor Apply(ArgbColor A_0)
	{
		HslColor hsl = new HslColor(A_0);
		// The degrees are divided by 360 before being added to Hue, so a 90-degree offset adds
		// 0.25.
		hsl.Hue = hsl.Hue + Offset.Degrees / 360.0;
		return new ArgbColor(A_0.Alpha, hsl.ToColor());
	}

	public override ColorTransformFactory Clone()
	{
		RotateTransform rotateTransform = new RotateTransform();
		rotateTransform.Offset = Offset;
		return rotateTransform;
	}

	public RotateTransform()
	{
		offset = new Angle();
	}
}
