namespace WelriTec
{
	/// <summary>
	/// Dash pattern of a shape outline; the numbers are the line dashing codes of the Office drawing format.
	/// </summary>
	public enum LineDashing
	{
		Solid = 0,
		Dash = 1,
		Dot = 2,
		DashDot = 3,
		DashDotDot = 4,
		DotGEL = 5,
		DashGEL = 6,
		LongDashGEL = 7,
		DashDotGEL = 8,
		LongDashDotGEL = 9,
		LongDashDotDotGEL = 10
	}
}
