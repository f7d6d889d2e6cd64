/*
 * Holds a label with its width and height through direct get/set pairs with no range checks; until
 * set, the label is null and both sizes are 0.
 */
using System.Runtime.CompilerServices;

internal class LabelPlacement
{
	private string label;

	private double width;

	private double height;

	[SpecialName]
	internal string GetLabel()
	{
		return label;
	}

	[SpecialName]
	internal void SetLabel(string A_0)
	{
		label = A_0;
	}

	[SpecialName]
	internal double GetHeight()
	{
		return height;
	}

	[SpecialName]
	internal void SetHeight(double A_0)
	{
		height = A_0;
	}

	[SpecialName]
	internal double GetWidth()
	{
		return width;
	}

	[SpecialName]
	internal void SetWidth(double A_0)
	{
		width = A_0;
	}
}
