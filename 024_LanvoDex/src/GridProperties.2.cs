/*
 * Exposes computed grid row values from a CssContext2. Each handler is fetched with a new default
 * handler and unwrapped.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class GridProperties : ComputedPropertyBase
{
	internal GridProperties(CssContext2 container)
		: base(container)
	{
	}

	[SpecialName]
	public GridAlign GridRowAlign()
	{
		return GetProperty<GridRowAlignHandler>(PropertyType.GridRowAlign, GridRowAlignHandler.CreateDefault()).GetValue().GetKeyword();
	}

	[SpecialName]
	public int GridRowSpan()
	{
		// The span is stored as a number and truncated by the cast, so 2.7 becomes 2.
		return (int)GetProperty<GridRowSpanHandler>(PropertyType.GridRowSpan, GridRowSpanHandler.CreateDefault()).GetValue().GetLength()
			.GetNumber();
	}

	[SpecialName]
	public CssLength GridRowSizing()
	{
		return GetProperty<GridRowSizingHandler>(PropertyType.GridRowSizing, GridRowSizingHandler.CreateDefault()).GetValue().GetLength();
	}
}
