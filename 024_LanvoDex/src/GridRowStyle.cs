/*
 * Reads grid row settings (span, alignment and sizing) from the style context, and uses each
 * property's initial value when it is not set.
 */
using LanvoDex.General.Paper.Css.Model;


internal class GridRowStyle : StyleRuleBase
{
	internal GridRowStyle(StyleContext context)
		: base(context)
	{
	}

	public int RowSpan()
	{
		return (int)this.GetProperty<GridRowSpanValue>(PropertyType.GridRowSpan, GridRowSpanValue.Initial()).Value().Inner().ToNumber();
	}

	public GridAlign RowAlign()
	{
		return this.GetProperty<GridAlignValue>(PropertyType.GridRowAlign, GridAlignValue.Initial()).Value().Align();
	}

	public BookmarkLevelValue RowSizing()
	{
		return this.GetProperty<GridSizingValue>(PropertyType.GridRowSizing, GridSizingValue.Initial()).Value().Inner();
	}
}
