/// <summary>
/// Shifts the hue of each pixel color by a stored angle and keeps the color's alpha; Clone gives a
/// new filter that holds the same angle.
/// </summary>
internal class RotationTransform : PixelFilter
{
	private AngleMeasure angle;

	[System.Runtime.CompilerServices.SpecialName]
	public AngleMeasure Angle()
	{
		return this.angle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAngle(AngleMeasure value)
	{
		this.angle = value;
	}

	public override PixelColor Apply(PixelColor color)
	{
		Channel channel = new Channel(color);
		// Dividing by 360 scales the angle to the hue's fractional range, so an angle of 90 adds
		// 0.25 to the hue.
		channel.Hue(channel.Hue() + this.Angle().Value() / 360.0);
		return new PixelColor(color.Alpha(), channel.Rgb());
	}

	public override Copyable Clone()
	{
		RotationTransform transform = new RotationTransform();
		transform.SetAngle(this.Angle());
		return transform;
	}

	public RotationTransform()
	{
		this.angle = new AngleMeasure();
	}
}
