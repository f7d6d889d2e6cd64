/*
 * Resolves a one-based Index into the layout's effect styles and applies the found style to Host;
 * zero yields a new OutlineStyle2 with nothing applied.
 */
using System;
using System.Drawing.Drawing2D;

internal class IndexedResolver : ChildElement
{
	private int index;

	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	public ActionValue ResolveTarget(ChartElementLayout layout)
	{
		if (Index == 0)
		{
			return new OutlineStyle2();
		}
		OutlineStyle2 style = layout.LayoutInfo.GetEffectStyle(Index - 1);
		style.Apply(Host);
		return style;
	}
}
