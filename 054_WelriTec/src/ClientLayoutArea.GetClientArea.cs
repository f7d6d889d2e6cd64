// Layout area of a LayoutBase layouter (client area, the active part still free, fit test), members as in 055 LayoutArea.2.cs under the names the layouters call.
using System.Drawing;

internal partial class ClientLayoutArea
{
	// The area the layouter was given.
	private RectangleF m_originalBounds;

	// The client area (055 CurrentBounds): set when the area is made.
	private RectangleF m_currentBounds;

	// The active part of the client area (055 Bounds): what is still free; SetBottom moves its top down.
	private RectangleF m_bounds;

	internal ClientLayoutArea(RectangleF rect)
	{
		m_originalBounds = rect;
		m_currentBounds = m_originalBounds;
		m_bounds = m_currentBounds;
	}

	/// <summary>
	/// The client area (DocumentLayoutHelper, TableLayoutEngine: hva; PictureLayouter: hvo; FloatingLayoutChecker: GetClientArea).
	/// </summary>
	internal RectangleF hva()
	{
		return m_currentBounds;
	}

	internal RectangleF hvo()
	{
		return m_currentBounds;
	}

	internal RectangleF GetClientArea()
	{
		return m_currentBounds;
	}

	/// <summary>
	/// The active area, the part of the client area still free (hvb; hvp; GetClientActiveArea).
	/// </summary>
	internal RectangleF hvb()
	{
		return m_bounds;
	}

	internal RectangleF hvp()
	{
		return m_bounds;
	}

	internal RectangleF GetClientActiveArea()
	{
		return m_bounds;
	}

	// The active area as ColumnBalancer.ComputeWrappedRectangle reads it (GetClientBounds; its twin .3.2 reads hvb).
	internal RectangleF GetClientBounds()
	{
		return m_bounds;
	}

	// The active area under the names PictureLayouter.CanFitTextRange (ClientArea, where DocumentLayoutHelper.7 reads hvb) and
	// PictureLayouter.Positions (GetLayoutArea, where DocumentLayoutHelper.11 reads hvb) call it.
	internal RectangleF ClientArea()
	{
		return m_bounds;
	}

	internal RectangleF GetLayoutArea()
	{
		return m_bounds;
	}

	/// <summary>
	/// Width and height of the client area (hus/hut; hvg/hvh).
	/// </summary>
	internal double hus()
	{
		return m_currentBounds.Width;
	}

	internal double hvg()
	{
		return m_currentBounds.Width;
	}

	// The client-area width under the names PictureLayouter.CanFitTextRange (AvailableWidth, for hus), ColumnBalancer.4.2 (GetWidth,
	// where ColumnBalancer.LayoutObject reads hvg) and TableLayoutEngine.SplitRowAtPageBottom (GetClientWidth, where TableLayoutEngine.ArrangeCell reads hus) call it.
	internal double AvailableWidth()
	{
		return m_currentBounds.Width;
	}

	internal double GetWidth()
	{
		return m_currentBounds.Width;
	}

	internal double GetClientWidth()
	{
		return m_currentBounds.Width;
	}

	// The width of the active area, the width still free (hvi: ColumnBalancer.LayoutObject passes it as the child layouter's width
	// where ColumnBalancer.4.2 reads GetRemainingWidth; huu: the same member in the hu naming, as hus/hvg, hur/hvf, hva/hvo pair).
	internal double hvi()
	{
		return m_bounds.Width;
	}

	internal double huu()
	{
		return m_bounds.Width;
	}

	internal double GetRemainingWidth()
	{
		return m_bounds.Width;
	}

	internal double hut()
	{
		return m_currentBounds.Height;
	}

	internal double hvh()
	{
		return m_currentBounds.Height;
	}

	/// <summary>
	/// Whether a size fits in the active area (hur; hvf; CanFit).
	/// </summary>
	internal bool hur(SizeF size)
	{
		return FloatComparer.ᜀ(size.Width, m_bounds.Width, 0.0001) <= 0 && FloatComparer.ᜀ(size.Height, m_bounds.Height, 0.0001) <= 0;
	}

	internal bool hvf(SizeF size)
	{
		return hur(size);
	}

	internal bool CanFit(SizeF size)
	{
		return hur(size);
	}

	/// <summary>
	/// Moves the top of the active area down to the given position (below a laid-out row or block): hvc; hvq.
	/// A position outside the active area is clamped to it.
	/// </summary>
	internal void hvc(double value)
	{
		RectangleF bounds = m_bounds;
		if (value < bounds.Top)
		{
			value = bounds.Top + 0.1f;
		}
		else if (value > bounds.Bottom)
		{
			value = bounds.Bottom;
		}
		bounds.Height = (float)(bounds.Bottom - value);
		bounds.Y = (float)value;
		m_bounds = bounds;
	}

	internal void hvq(double value)
	{
		hvc(value);
	}

	// The same members under the names FloatingLayoutChecker and BodyLayouter (PageMetrics) and ColumnBalancer.LayoutFieldsAndFrames
	// (LayoutGeometry) call them by: mac/mad the client and active area (as hva/hvb), lzt/lzu the client width and
	// height, lzy/Fits the fit test, GetBounds/GetRegion/GetFreeArea the active area, UpdateBottom the hvc cut.
	internal RectangleF mac()
	{
		return m_currentBounds;
	}

	internal RectangleF mad()
	{
		return m_bounds;
	}

	internal double lzt()
	{
		return m_currentBounds.Width;
	}

	internal double lzu()
	{
		return m_currentBounds.Height;
	}

	internal bool lzy(SizeF size)
	{
		return hur(size);
	}

	internal bool Fits(SizeF size)
	{
		return hur(size);
	}

	// The active area for ColumnBalancer.LayoutFrameElements and TextMeasurer; the table layouter (TableLayoutEngine.LayoutRowCells) reads the whole
	// client area there (GetClientArea), as its twins TableCellLayout.3 (CurrentBounds) and 055 TableLayouter (ᜈ) do.
	internal RectangleF GetBounds()
	{
		return m_bounds;
	}

	internal RectangleF GetRegion()
	{
		return m_bounds;
	}

	internal RectangleF GetFreeArea()
	{
		return m_bounds;
	}

	internal void UpdateBottom(double value)
	{
		hvc(value);
	}

	internal void UpdateBottomEdge(double value)
	{
		hvc(value);
	}

	/// <summary>
	/// Moves the left edge of the active area to the right edge of a block laid out in a row (UpdateRight,
	/// UpdateRightEdge); a position outside the active area is clamped to it.
	/// </summary>
	internal void UpdateRight(double value)
	{
		RectangleF bounds = m_bounds;
		if (value < bounds.Left)
		{
			value = bounds.Left;
		}
		else if (value > bounds.Right)
		{
			value = bounds.Right;
		}
		bounds.Width = (float)(bounds.Right - value);
		bounds.X = (float)value;
		m_bounds = bounds;
	}

	internal void UpdateRightEdge(double value)
	{
		UpdateRight(value);
	}

	/// <summary>
	/// Moves the left edge of the active area past a page-number field, whose text may run beyond the area: not
	/// clamped, the width does not go below zero (UpdatePageFieldRight, UpdatePageFieldRightEdge).
	/// </summary>
	internal void UpdatePageFieldRight(double value)
	{
		RectangleF bounds = m_bounds;
		bounds.Width = bounds.Right - value < 0 ? 0f : (float)(bounds.Right - value);
		bounds.X = (float)value;
		m_bounds = bounds;
	}

	internal void UpdatePageFieldRightEdge(double value)
	{
		UpdatePageFieldRight(value);
	}
}
