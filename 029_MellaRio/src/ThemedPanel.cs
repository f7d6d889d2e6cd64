/*
 * Panel formatting that adds five integer values (left, top, right, bottom, padding) to
 * ControlHost. Each value has plain get/set accessors with no validation. The constructor chooses
 * a default appearance from the sheet context. If the context has an object kind that is not
 * text-based, the display color becomes light gray (192,192,192). If it has no object kind, the
 * color type is set to None. Otherwise the base defaults stay.
 */
using System.Drawing;

internal class ThemedPanel : ControlHost
{
	private int left;
	private int top;
	private int right;
	private int bottom;
	private int padding;

	[System.Runtime.CompilerServices.SpecialName]
	public int GetLeft()
	{
		return left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLeft(int value)
	{
		left = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetTop()
	{
		return top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTop(int value)
	{
		top = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetRight()
	{
		return right;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRight(int value)
	{
		right = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetBottom()
	{
		return bottom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBottom(int value)
	{
		bottom = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetPadding()
	{
		return padding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPadding(int value)
	{
		padding = value;
	}

	internal ThemedPanel(SheetContext context)
		: base(context)
	{
		if (context.HasObjectKind())
		{
			if (!ShapeCollection2.IsTextBased(context.ChartKind))
			{
				DisplayColor(System.Drawing.Color.FromArgb(192, 192, 192));
			}
		}
		else
		{
			ColorType(ColorKind.None);
		}
	}
}
