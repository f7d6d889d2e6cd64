internal class SheetPair
{
	internal ColorSpec PrimaryBorders = new ColorSpec(false);

	internal ColorSpec SecondaryBorders = new ColorSpec(false);

	internal AlignmentCode PrimaryModel;

	internal LineFormat SecondaryModel;

	public SheetPair()
	{
	}
}
