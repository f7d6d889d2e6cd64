/*
 * A fill that defers to the fill set on the element's owner for both brush and color. It falls
 * back to a default brush or a predefined color when the owner has no fill, and its Paint does
 * nothing.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class GroupFill : FillBase, IPaintSink
{
	public override PsBrush ResolveFormat(ChartElement element)
	{
		// Order returns the owner's Target value, which is null until that has been assigned.
		FillBase fill = element.Owner().Order();
		if (fill != null)
		{
			return fill.ResolveFormat(element);
		}
		return PsBrush.CreateDefault();
	}

	public override void Paint(IHierarchy node)
	{
	}

	void IPaintSink.Paint(IHierarchy node)
	{
		this.Paint(node);
	}

	public override FillBase Clone()
	{
		return new GroupFill();
	}

	public override ArgbColor ResolveStyle(ChartElement element)
	{
		FillBase fill = element.Owner().Order();
		if (fill != null)
		{
			return fill.ResolveStyle(element);
		}
		return ArgbColor.PredefinedColor142;
	}
}
