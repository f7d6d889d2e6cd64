namespace Spire.Layouting
{
	/// <summary>
	/// Unit of the lengths the layout works in. The values index the factor tables of UnitConverter and
	/// PrintUnitConverter (1/75 in, 1/300 in, inch, millimetre, centimetre, pixel, point).
	/// </summary>
	internal enum PrintUnits
	{
		Point = 6,
		Inch = 2,
		Centimeter = 4,
		Millimeter = 3,
		Pixel = 5
	}
}
