/*
 * Hue filter that converts a colour to HSL, sets the hue from an angle, converts back and keeps
 * the original alpha.
 */
using System.Runtime.CompilerServices;

internal partial class HueRotateEffect : FilterBase
{
	/// <summary>
	/// Angle getter and setter read and write the same stored field.
	/// </summary>
	[SpecialName]
	public ScaleValue Angle()
	{
		return angle;
	}

	[SpecialName]
	public void SetAngle(ScaleValue value)
	{
		angle = value;
	}

	public override Color2 Apply(Color2 color)
	{
		HslColor hsl = new HslColor(color);
		// The hue is given as a fraction of a full turn, so 90 degrees becomes 0.25.
		hsl.Hue(Angle().Degrees() / 360.0);
		return new Color2(color.Alpha(), hsl.ToRgb());
	}

	/// <summary>
	/// The copy carries the current angle.
	/// </summary>
	public override ColorModifier Clone()
	{
		return new HueRotateEffect
		{
			angle = Angle()
		};
	}
}
