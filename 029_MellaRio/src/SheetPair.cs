/// <summary>
/// Groups two border color values, each created with false, with a fill pattern and a line format.
/// </summary>
internal class SheetPair
{
	internal ColorValue2 PrimaryBorders = new ColorValue2(false);

	internal ColorValue2 SecondaryBorders = new ColorValue2(false);

	internal FillPattern3 PrimaryModel;

	internal LineFormat SecondaryModel;

	public SheetPair()
	{
	}
}
