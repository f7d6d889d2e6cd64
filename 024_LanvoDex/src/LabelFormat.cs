/*
 * Stores a page reference and a page index for a label, and creates its AxisLine only when it is
 * first asked for.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System.Runtime.CompilerServices;

internal class LabelFormat
{
	private AxisLine axisLine;

	private ShapeStyle2 pageRef;

	private int pageIndex;

	[SpecialName]
	internal ShapeStyle2 GetPageRef()
	{
		return pageRef;
	}

	[SpecialName]
	internal void SetPageRef(ShapeStyle2 value)
	{
		pageRef = value;
	}

	[SpecialName]
	internal AxisLine GetOrCreateSession()
	{
		// Later calls return the same AxisLine instance.
		if (axisLine == null)
		{
			axisLine = new AxisLine();
		}
		return axisLine;
	}

	[SpecialName]
	internal int GetPageIndex()
	{
		return pageIndex;
	}

	[SpecialName]
	internal void SetPageIndex(int value)
	{
		pageIndex = value;
	}
}
