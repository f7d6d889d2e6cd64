// Width unit of a preferred width (the binary format's fts codes); WidthUnit2 is the same enum.
global using WidthUnit2 = WelriTec.FtsWidth;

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
		Point = 3,
		// The same codes under the names the callers of WidthUnit2 use.
		ZeroWidth = 0,
		Percent = 2,
		Points = 3,
		Twip = 3,
		Twips = 3
	}
}
