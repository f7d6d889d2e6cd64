/*
 * Builds a gradient brush for a layered fill. Render takes the tile rectangle from the tile
 * settings, or the element bounds if none were set. The Transform renderer then creates the brush,
 * its stops come from the layers, and the wrap mode is set to TileFlipXY. Each layer yields one
 * stop, plus an extra stop at 0 or 1 when the first or last layer does not already sit there. The
 * getters create defaults on first use.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class TileFill : FillBase, IPaintSink
{
	private IShapeRenderer transform;

	private ArrayList layers;

	private TileProperties tileSettings;

	private DmlTileFlipMode flipMode;

	private bool rotateWithShape;

	public DmlTileFlipMode FlipMode()
	{
		return this.flipMode;
	}

	public void SetFlipMode(DmlTileFlipMode A_0)
	{
		this.flipMode = A_0;
	}

	public bool RotateWithShape()
	{
		return this.rotateWithShape;
	}

	public void SetRotateWithShape(bool A_0)
	{
		this.rotateWithShape = A_0;
	}

	public ArrayList Layers()
	{
		if (this.layers == null)
		{
			this.layers = new ArrayList();
		}
		return this.layers;
	}

	public void SetLayers(ArrayList A_0)
	{
		this.layers = A_0;
	}

	public IShapeRenderer Transform()
	{
		if (this.transform == null)
		{
			this.transform = new ShapeRenderer();
		}
		return this.transform;
	}

	public void SetTransform(IShapeRenderer A_0)
	{
		this.transform = A_0;
	}

	public TileProperties TileSettings()
	{
		if (this.tileSettings == null)
		{
			this.tileSettings = new TileProperties();
		}
		return this.tileSettings;
	}

	public void SetTileSettings(TileProperties A_0)
	{
		this.tileSettings = A_0;
	}

	/// <summary>
	/// A leading stop is needed when the first layer's spacing is not 0; with no layers neither
	/// boundary stop is added.
	/// </summary>
	private bool HasLeadingStop()
	{
		return this.FirstLayer() != null && !(this.FirstLayer().Spacing.Value() == 0.0);
	}

	private bool HasTrailingStop()
	{
		if (this.LastLayer() == null)
		{
			return false;
		}
		return !(this.LastLayer().Spacing.Value() == 1.0);
	}

	private GradientLayer FirstLayer()
	{
		if (this.Layers().Count == 0)
		{
			return null;
		}
		return (GradientLayer)this.Layers()[0];
	}

	private GradientLayer LastLayer()
	{
		if (this.Layers().Count == 0)
		{
			return null;
		}
		return (GradientLayer)this.Layers()[this.Layers().Count - 1];
	}

	public override PsBrush Render(ChartElement A_0)
	{
		RectangleF rectangleF = this.GetTileBounds(A_0);
		PsGradientBrush brush = this.Transform().Render(rectangleF, A_0, this.RotateWithShape());
		// With no layers, GetStops returns null and the brush gets no stops.
		brush.Stops = this.GetStops(A_0);
		((PsWrappedBrush)brush).SetWrapMode(WrapMode.TileFlipXY);
		return brush;
	}

	public override void Paint(IHierarchy A_0)
	{
		foreach (GradientLayer layer in this.Layers())
		{
			layer.Font.Paint(A_0);
		}
	}

	void IPaintSink.Paint(IHierarchy A_0)
	{
		this.Paint(A_0);
	}

	/// <summary>
	/// Because TileSettings() creates a default when none is set, the copy always holds tile
	/// settings, so its GetTileBounds takes the GetTileRectangle path.
	/// </summary>
	public override FillBase Clone()
	{
		TileFill clone = new TileFill();
		clone.SetRotateWithShape(this.RotateWithShape());
		clone.SetFlipMode(this.FlipMode());
		foreach (GradientLayer layer in this.Layers())
		{
			clone.Layers().Add(layer.Clone());
		}
		clone.SetTransform(this.Transform().Clone());
		clone.SetTileSettings(this.TileSettings().Clone());
		return clone;
	}

	public override ArgbColor GetFillStatus(ChartElement A_0)
	{
		return ArgbColor.PredefinedColor008;
	}

	private RectangleF GetTileBounds(ChartElement A_0)
	{
		RectangleF result;
		// The field is read directly so that no default TileProperties is created here.
		if (this.tileSettings != null)
		{
			result = this.TileSettings().GetTileRectangle(A_0.Bounds);
		}
		else
		{
			result = A_0.Bounds;
		}
		return result;
	}

	private MeasuredValue[] GetStops(ChartElement A_0)
	{
		if (this.Layers().Count == 0)
		{
			return null;
		}
		// The array is sized first; the boundary stops fill its ends and the layer stops fill the
		// slots between. The colours are reversed last, and only if the transform is visible.
		MeasuredValue[] array = this.CreateStopArray();
		this.AddBoundaryStops(array, A_0);
		this.FillLayerStops(array, A_0);
		this.ReverseStops(array);
		return array;
	}

	private void ReverseStops(MeasuredValue[] A_0)
	{
		if (!this.Transform().IsVisible())
		{
			return;
		}
		// Only the colours swap ends; each stop keeps its position. For five stops the loop runs
		// for 0, 1 and 2, and index 2 swaps with itself.
		for (int num = 0; num < A_0.Length / 2f; num++)
		{
			ArgbColor unit = A_0[num].Unit;
			int other = A_0.Length - 1 - num;
			A_0[num] = new MeasuredValue(A_0[other].Unit, A_0[num].Amount);
			A_0[other] = new MeasuredValue(unit, A_0[other].Amount);
		}
	}

	private MeasuredValue[] CreateStopArray()
	{
		// For spacings 0.2, 0.5 and 0.8 both boundary stops are added, giving five slots; for 0.0,
		// 0.5 and 1.0 only the three layer stops remain.
		int num = this.Layers().Count;
		if (this.HasLeadingStop())
		{
			num++;
		}
		if (this.HasTrailingStop())
		{
			num++;
		}
		return new MeasuredValue[num];
	}

	private void FillLayerStops(MeasuredValue[] A_0, ChartElement A_1)
	{
		// When a leading stop exists, layer i goes to slot i + 1, leaving slot 0 for it.
		int offset = this.HasLeadingStop() ? 1 : 0;
		for (int i = 0; i < this.Layers().Count; i++)
		{
			GradientLayer layer = (GradientLayer)this.Layers()[i];
			A_0[offset + i] = layer.Measure(A_1.Theme, A_1.Fill);
		}
	}

	private void AddBoundaryStops(MeasuredValue[] A_0, ChartElement A_1)
	{
		if (this.HasLeadingStop())
		{
			// The boundary stops are measured at 0f and 1f and reuse the colour of the first or
			// last layer.
			A_0[0] = this.FirstLayer().Measure(0f, A_1.Theme, A_1.Fill);
		}
		if (this.HasTrailingStop())
		{
			A_0[A_0.Length - 1] = this.LastLayer().Measure(1f, A_1.Theme, A_1.Fill);
		}
	}
}
