/*
 * Holds the two drawing styles of a ChartView item, a primary ElementStyle and a secondary
 * TileStyle, both seeded with palette colors at construction. It exposes them through internal
 * getters and setters and through public BorderWriter and BrushHost views, and implements the
 * dispose pattern for the secondary style.
 */
using System;

internal class StrokeHolder : IWorkbookPart
{
	private TileStyle secondaryPen;

	private ElementStyle primaryPen;

	private bool disposed;

	internal StrokeHolder(ChartView A_0)
	{
		primaryPen = new ElementStyle(A_0);
		secondaryPen = new TileStyle(A_0);
		secondaryPen.SecondaryColor = A_0.GetPalette(false).GetColor(55);
		primaryPen.LineColor(A_0.GetPalette(false).GetColor(40));
	}

	internal ElementStyle GetPrimaryPen()
	{
		return primaryPen;
	}

	internal void SetPrimaryPen(ElementStyle A_0)
	{
		primaryPen = A_0;
	}

	public BorderWriter GetPrimaryPenView()
	{
		return primaryPen;
	}

	internal TileStyle GetSecondaryPen()
	{
		return secondaryPen;
	}

	internal void SetSecondaryPen(TileStyle A_0)
	{
		secondaryPen = A_0;
	}

	public BrushHost GetSecondaryPenView()
	{
		return secondaryPen;
	}

	~StrokeHolder()
	{
		DisposeResources(false);
	}

	public void Dispose()
	{
		DisposeResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only secondaryPen is disposed, and only on the explicit Dispose path; the finalizer passes
	/// false. The disposed flag makes repeated calls do nothing.
	/// </summary>
	protected virtual void DisposeResources(bool A_0)
	{
		if (!disposed)
		{
			if (A_0 && secondaryPen != null)
			{
				secondaryPen.Dispose();
			}
			disposed = true;
		}
	}
}
