namespace Spire.Layouting
{
	/// <summary>
	/// Unit of the lengths the layout works in.
	/// </summary>
	internal enum PrintUnits
	{
		Point = 0,
		Inch = 1,
		Centimeter = 2,
		Millimeter = 3,
		Pixel = 4
	}
}
