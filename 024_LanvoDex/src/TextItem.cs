/*
 * A text element with a label string that is formatted through StringFormatter when evaluated.
 * GetLabel replaces a null label with an empty string and stores it, so Evaluate and Duplicate
 * never receive null.
 */
using System.Drawing.Drawing2D;

internal partial class TextItem : TextBase
{
	public TextItem()
	{
	}

	public TextItem(string label)
	{
		quo = label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLabel()
	{
		if (quo == null)
		{
			quo = string.Empty;
		}
		return quo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabel(string value)
	{
		quo = value;
	}

	protected override Colour Evaluate(RenderScope scope)
	{
		return StringFormatter.aeck(GetLabel());
	}

	public override CloneBase Duplicate()
	{
		TextItem copy = new TextItem();
		copy.SetLabel(GetLabel());
		// The copy is passed to the base __n5feceb66ffc86f38d952786c method after its label is
		// set.
		__n5feceb66ffc86f38d952786c(copy);
		return copy;
	}
}
