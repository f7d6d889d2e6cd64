/// <summary>
/// Declares twenty integer constants, each equal to the number in its name, running from 21000 to
/// 21170 mostly in steps of ten, with 21112 and 21132 between their neighbours; the class holds no
/// state and its public constructor does nothing.
/// </summary>
internal class ShapeOptionKeys
{
	internal const int ShapeOptionKey21000 = 21000;
	internal const int ShapeOptionKey21010 = 21010;
	internal const int ShapeOptionKey21020 = 21020;
	internal const int ShapeOptionKey21030 = 21030;
	internal const int ShapeOptionKey21040 = 21040;
	internal const int ShapeOptionKey21050 = 21050;
	internal const int ShapeOptionKey21060 = 21060;
	internal const int ShapeOptionKey21070 = 21070;
	internal const int ShapeOptionKey21080 = 21080;
	internal const int ShapeOptionKey21090 = 21090;
	internal const int ShapeOptionKey21100 = 21100;
	internal const int ShapeOptionKey21110 = 21110;
	/// <summary>
	/// 21112 and 21132 break the step of ten, so these values are not an evenly spaced sequence.
	/// </summary>
	internal const int ShapeOptionKey21112 = 21112;
	internal const int ShapeOptionKey21120 = 21120;
	internal const int ShapeOptionKey21130 = 21130;
	internal const int ShapeOptionKey21132 = 21132;
	internal const int ShapeOptionKey21140 = 21140;
	internal const int ShapeOptionKey21150 = 21150;
	internal const int ShapeOptionKey21160 = 21160;
	internal const int ShapeOptionKey21170 = 21170;

	public ShapeOptionKeys()
	{

	}
}
