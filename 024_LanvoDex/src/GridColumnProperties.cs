/*
 * Exposes grid column span, alignment and sizing read through a CSS context; each getter looks up
 * its property by type, passing that property's initial instance as the default.
 */
using LanvoDex.General.Paper.Css.Model;

internal class GridColumnProperties : ComputedPropertyBase
{
	internal GridColumnProperties(CssContext2 context) : base(context)
	{
	}

	public int ColumnSpan
	{
		get
		{
			// The span's length number is cast to int, which truncates, so 2.7 becomes 2.
			return (int)base.GetProperty<GridColumnSpanHandler>(PropertyType.GridColumnSpan, GridColumnSpanHandler.CreateInitial()).GetValue().GetLength().GetNumber();
		}
	}

	public GridAlign ColumnAlign
	{
		get
		{
			return base.GetProperty<GridAlignValue>(PropertyType.GridColumnAlign, GridAlignValue.CreateInitial()).GetValue().GetAlign();
		}
	}

	public GridSizingLength ColumnSizing
	{
		get
		{
			return base.GetProperty<GridColumnSizingHandler>(PropertyType.GridColumnSizing, GridColumnSizingHandler.CreateInitial()).GetValue().GetLength();
		}
	}
}
