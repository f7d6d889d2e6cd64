/// <summary>
/// Holds a heading angle; Rotate passes a point through its polar form, and Clone makes a new state
/// with the same heading.
/// </summary>
internal class SpinState : TransformState
{
	private Angle heading;
	public Angle Heading
	{
		get
		{
			return heading;
		}
		set
		{
			heading = value;
		}
	}
	public SpinState()
	{
		heading = new Angle();
	}
	public override Point Rotate(Point point)
	{
		Polar polar = new Polar(point);
		// Degrees over 360 gives a fraction of a turn, so 90 degrees adds 0.25 to Theta.
		polar.Theta = polar.Theta + Heading.Degrees / 360.0;
		return new Point(point.X, polar.Radius);
	}
	public override StateBase Clone()
	{
		SpinState spinState = new SpinState();
		spinState.Heading = Heading;
		return spinState;
	}
}
