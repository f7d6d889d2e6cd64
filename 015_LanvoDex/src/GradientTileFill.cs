/*
 * Builds a tiled gradient brush from an ordered list of ChartData fill elements. GetDefault takes
 * the element bounds, insets them by Layout when one was set, asks Transform to create a fill over
 * that area, then assigns stops and tiles the fill with flipping on both axes. Stops are built in
 * a fixed order: allocate the array, add boundary stops at positions 0 and 1 when the first or
 * last element sits elsewhere, place every element between them, then mirror the colors when
 * Transform reports read-only.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// Description of a gradient tile fill.
/// 
internal class GradientTileFill : EffectBase, IStyleable
{
	private ColorTransform transform;
	private ArrayList fills;
	private RectangleInsets2 layout;
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode tileFlipMode;
	private bool rotateWithShape;

	/// Sets/Gets tile flip mode
	/// 
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode TileFlipMode
	{
		get{ return tileFlipMode;  }
		set{ tileFlipMode = value; }
	}

	/// Sets/Gets whether the fill rotates with its shape.
	/// 
	public bool RotateWithShape
	{
		get{ return rotateWithShape;  }
		set{ rotateWithShape = value; }
	}

	/// Sets/Gets the fill elements
	/// 
	public ArrayList Fills
	{
		get
		{
			if (fills == null) fills = new ArrayList();

			return fills;
		}
		set{ fills = value; }
	}

	/// Sets/Gets the transform
	/// 
	public ColorTransform Transform
	{
		get
		{
			if (transform == null) transform = new ShapeFill();

			return transform;
		}
		set{ transform = value; }
	}

	/// Sets/Gets the tile insets
	/// 
	public RectangleInsets2 Layout
	{
		get
		{
			if (layout == null) layout = new RectangleInsets2();

			return layout;
		}
		set{ layout = value; }
	}

	/// Gets whether a stop must be added before the first fill element
	/// 
	private bool NeedsStartStop
	{
		get
		{
			// The comparison is exact, so a first element at 0.2 adds one extra stop, and only a
			// position of exactly 0 avoids it.
			return
				FirstFill != null
				&& FirstFill.Size.Value != 0d;
		}
	}

	/// Gets whether a stop must be added after the last fill element
	/// 
	private bool NeedsEndStop
	{
		get
		{
			return
				LastFill != null
				&& LastFill.Size.Value != 1d;
		}
	}

	/// Gets first fill element
	/// 
	private ChartData FirstFill
	{
		get
		{
			if (Fills.Count == 0)
			{
				return null;
			}
			else
			{
				return (ChartData)Fills[0];
			}
		}
	}

	/// Gets last fill element
	/// 
	private ChartData LastFill
	{
		get
		{
			if (Fills.Count == 0)
			{
				return null;
			}
			else
			{
				return (ChartData)this.Fills[ Fills.Count - 1 ];
			}
		}
	}

	public GradientTileFill()
	{
	}

	public override PsBrush GetDefault(ChartElementLayout elementLayout)
	{
		RectangleF tileArea = GetTileArea(elementLayout);

		BrushBase fill = Transform.CreateFill( tileArea, elementLayout, RotateWithShape );
		fill.Stops = BuildStops(elementLayout);
		fill.SetWrapMode(WrapMode.TileFlipXY);

		return fill;
	}

	public override void Apply3(IColorScheme scheme)
	{
		// Only the elements' formats take the scheme; the transform and insets are left as they
		// are.
		foreach(ChartData element in Fills)
			element.Format.Apply( scheme );
	}

	/// Clones this instance.
	/// 
	public override EffectBase Clone8()
	{
		GradientTileFill fill = new GradientTileFill();

		fill.RotateWithShape = RotateWithShape;
		fill.TileFlipMode = TileFlipMode;

		foreach(ChartData element in Fills)
			fill.Fills.Add( element.Clone() );

		// Reading Transform and Layout here creates defaults on this instance if none were set, so
		// GetTileArea insets by the default Layout from then on.
		fill.Transform = Transform.Clone();
		fill.Layout = Layout.Clone();

		return fill;
	}

	public override ArgbColor GetFillBounds(ChartElementLayout elementLayout)
	{
		return ArgbColor.ArgbMinus16777216;
	}

	private RectangleF GetTileArea(ChartElementLayout elementLayout)
	{
		RectangleF area;

		// Tests the field rather than the property, so a fill with no Layout uses the bounds
		// unchanged and does not create default insets.
		if (layout != null)
		{
			area = Layout.Inset( elementLayout.Bounds );
		}
		else
		{
			area = elementLayout.Bounds;
		}

		return area;
	}

	private PsPen[] BuildStops(ChartElementLayout elementLayout)
	{
		// With no fill elements the brush receives null stops, not an empty array.
		if (Fills.Count == 0) return null;

		PsPen[] stops = CreateStops();
		// Boundary and inner stops write separate slots, so their order is free, but the reversal
		// must run last to mirror the complete array.
		AddBoundaryStops(stops, elementLayout);
		FillInnerStops(stops, elementLayout);
		ReverseStopsIfNeeded(stops);

		return stops;
	}

	private void ReverseStopsIfNeeded(PsPen[] stops)
	{
		if (!Transform.IsReadOnly()) return;

		// The float half includes the middle index on odd lengths, which swaps with itself; length
		// 5 runs i = 0, 1, 2. Only colors move, and each slot keeps its own width.
		for (int i = 0; i < stops.Length / 2f; i++)
		{
			ArgbColor color = stops[i].StrokeColor();
			int mirror = stops.Length - 1 - i;

			stops[i] = new PsPen(stops[mirror].StrokeColor(), stops[i].StrokeWidth());
			stops[mirror] = new PsPen(color, stops[mirror].StrokeWidth());
		}
	}

	private PsPen[] CreateStops()
	{
		int count = Fills.Count;

		// For elements at 0.2, 0.5 and 0.8 the array holds five stops, with the elements at
		// indices 1 to 3.
		if (NeedsStartStop) count++;
		if (NeedsEndStop) count++;

		return new PsPen[count];
	}

	private void FillInnerStops(PsPen[] stops, ChartElementLayout elementLayout)
	{
		// Index 0 is reserved for the start stop when one is needed, so element stops shift up by
		// one.
		int offset = NeedsStartStop ? 1 : 0;

		for (int i = 0; i < Fills.Count; i++)
		{
			ChartData element = (ChartData)Fills[i];
			stops[offset + i] = element.GetBounds(elementLayout.LayoutInfo, elementLayout.Cache);
		}
	}

	private void AddBoundaryStops(PsPen[] stops, ChartElementLayout elementLayout)
	{
		if (NeedsStartStop)
		{
			stops[0] = FirstFill.GetBounds(0f, elementLayout.LayoutInfo, elementLayout.Cache);
		}

		if (NeedsEndStop)
		{
			stops[stops.Length - 1] = LastFill.GetBounds(1f, elementLayout.LayoutInfo, elementLayout.Cache);
		}
	}
}
