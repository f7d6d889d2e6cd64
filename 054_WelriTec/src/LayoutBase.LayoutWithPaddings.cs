// Written from its callers (TableLayoutEngine.ComputeTableWidth ArrangeCellBounds; its twins TableLayoutEngine.12.3 and FloatingTableLayout.10 call it
// Layout(bounds, paddings)): the layout area made for the bounds with the given paddings, as the out 055
// LayoutItem2.InitializeLayoutWithPadding / LayoutElement.2.InitBoxWithPadding make it (the owner's paddings set, the area inset by them).
using System.Drawing;
using WelriTec.Formatting;

internal abstract partial class LayoutBase
{
	protected void ejc(RectangleF bounds, Paddings paddings)
	{
		ejc(new RectangleF(bounds.X + paddings.Left, bounds.Y + paddings.Top, bounds.Width - paddings.Left - paddings.Right, bounds.Height - paddings.Top - paddings.Bottom));
	}
}
