namespace WelriTec
{
	/// <summary>
	/// Unit of a preferred width; the numbers are the width unit codes of the binary Word format (Point: twips, shown in points).
	/// </summary>
	public enum FtsWidth
	{
		None = 0,
		Auto = 1,
		Percentage = 2,
		Point = 3
	}
}
