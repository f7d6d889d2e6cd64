/*
 * Turns an image fill into a texture brush for a chart element. Serialize reads image bytes from
 * the fill and returns a solid ArgbColor.ArgbZero brush when there are none. Otherwise it runs the
 * brush through the transform visitor, the image-size step, an optional centering matrix and a
 * final scale matrix, in that order. Fill, shadow and transform are created lazily on first get,
 * while the stroke insets are created in the constructor. Opacity and the clip flag only steer the
 * sizing and centering steps.
 */
using System.Drawing;

internal partial class BoxLayout : EffectBase, IStyleable
{
	/// <summary>
	/// The getters for fill, stroke, shadow and transform never return null: a null passed to a
	/// setter is replaced by a fresh default on the next get.
	/// </summary>
	public FillStyle3 GetFill()
	{
		if (aboi == null)
		{
			aboi = new FillStyle3();
		}
		return aboi;
	}
	public void SetFill(FillStyle3 fill)
	{
		aboi = fill;
	}
	/// <summary>
	/// Opacity is unsigned; zero means WithResolution leaves the image metrics as read from the
	/// bytes.
	/// </summary>
	public uint GetOpacity()
	{
		return abom;
	}
	public void SetOpacity(uint opacity)
	{
		abom = opacity;
	}
	public bool GetIsClipped()
	{
		return abon;
	}
	public void SetIsClipped(bool isClipped)
	{
		abon = isClipped;
	}
	public RectangleInsets2 GetStroke()
	{
		if (abol == null)
		{
			abol = new RectangleInsets2();
		}
		return abol;
	}
	public void SetStroke(RectangleInsets2 stroke)
	{
		abol = stroke;
	}
	public IVisitorFactory GetShadow()
	{
		if (aboj == null)
		{
			aboj = new ClippedLayer();
		}
		return aboj;
	}
	public void SetShadow(IVisitorFactory shadow)
	{
		aboj = shadow;
	}
	internal ILayoutVisitor GetTransform()
	{
		if (abok == null)
		{
			abok = new PageExporter();
		}
		return abok;
	}
	internal void SetTransform(ILayoutVisitor transform)
	{
		abok = transform;
	}
	public override PsBrush Serialize(ChartElementLayout layout)
	{
		byte[] array = this.GetFill().xup(layout.Document);
		// When xup returns null, no texture is built and a solid ArgbZero brush is returned
		// instead.
		if (array == null)
		{
			return new SolidPaintBrush(ArgbColor.ArgbZero);
		}
		PsTextureBrush brush = new PsTextureBrush(array);
		// The transform visitor runs first and receives the parameterless xup() result of the
		// fill; the later matrix steps append to whatever transform the brush has by then.
		this.GetTransform().__n5feceb66ffc86f38d952786c(brush, layout, this.GetFill().xup());
		this.ApplyImageSize(brush, layout, array);
		// Centering and scaling both append matrices, so swapping these two calls changes the
		// order in which they compose.
		this.ApplyCenteredTransform(brush, layout);
		this.ApplyScale(brush, layout);
		return brush;
	}
	public override void Apply(IColorScheme scheme)
	{
	}
	/// <summary>
	/// Opacity and the clip flag are copied directly, and stroke, shadow and fill are duplicated
	/// through their own copy methods only when set. The transform is not carried over, so the copy
	/// gets a new PageExporter on its first GetTransform.
	/// </summary>
	public override EffectBase Clone()
	{
		BoxLayout boxLayout = new BoxLayout();
		boxLayout.SetOpacity(this.GetOpacity());
		boxLayout.SetIsClipped(this.GetIsClipped());
		// The constructor already gave the new object a stroke; this replaces it with a clone of
		// the source's.
		if (abol != null)
		{
			boxLayout.SetStroke(abol.Clone());
		}
		if (aboj != null)
		{
			boxLayout.SetShadow(aboj.__n5feceb66ffc86f38d952786c());
		}
		if (aboi != null)
		{
			boxLayout.SetFill(aboi.xur());
		}
		return boxLayout;
	}
	/// <summary>
	/// Returns the same fixed color for every layout; the argument is not read.
	/// </summary>
	public override ArgbColor GetBounds(ChartElementLayout layout)
	{
		return ArgbColor.ArgbMinus16777216;
	}
	internal RectangleF ClipToBounds(float width, float height)
	{
		RectangleF rectangleF = new RectangleF(0f, 0f, width, height);
		RectangleF inset = this.GetStroke().Inset(rectangleF);
		// Intersecting with the unpadded rectangle keeps the result inside 0,0,width,height even
		// if Inset grows it; with no overlap RectangleF.Intersect yields RectangleF.Empty.
		RectangleF result = RectangleF.Intersect(inset, rectangleF);
		return result;
	}
	private void ApplyImageSize(PsTextureBrush brush, ChartElementLayout layout, byte[] imageBytes)
	{
		// The image's own metrics are read from the raw bytes, then optionally overridden, clipped
		// to the stroke insets to set the brush bounds, and finally handed to the shadow visitor.
		TileMetrics metrics = ImageFileHelper.ReadImageInfoFromBytes(imageBytes);
		metrics = this.WithResolution(metrics);
		brush.SetBounds(this.ClipToBounds((float)metrics.Width(), (float)metrics.Height()));
		this.GetShadow().__n5feceb66ffc86f38d952786c(brush, layout, metrics);
	}
	private TileMetrics WithResolution(TileMetrics metrics)
	{
		// Any nonzero value is passed as both trailing Create arguments, with origin, right and
		// bottom kept; for example opacity 96 gives 96.0 and 96.0.
		if (this.GetOpacity() == 0u)
		{
			return metrics;
		}
		return TileMetrics.Create(metrics.OriginX(), metrics.OriginY(), metrics.Right(), metrics.Bottom(), (double)this.GetOpacity(), (double)this.GetOpacity());
	}
	private void ApplyCenteredTransform(PsTextureBrush brush, ChartElementLayout layout)
	{
		// Without the clip flag the brush gets no centering matrix at all.
		if (!this.GetIsClipped())
		{
			return;
		}
		RectangleF rectangleF = layout.Bounds;
		// The pivot is the middle of the layout bounds; for example, bounds of 200 by 100 give the
		// point 100, 50.
		PointF point = new PointF(rectangleF.Width / 2f, layout.Bounds.Height / 2f);
		TransformMatrix matrix = MatrixFactory.CreateMatrixAt(layout, point);
		brush.Transform().ahbe(matrix, System.Drawing.Drawing2D.MatrixOrder.Append);
	}
	private void ApplyScale(PsTextureBrush brush, ChartElementLayout layout)
	{
		float offsetX = 0f;
		// A negative OffsetY or Margin gets an offset of the full bounds width or height; OffsetY
		// -1 with width 200 sets offsetX to 200, while Margin 1 keeps offsetY at 0.
		if (layout.OffsetY < 0.0)
		{
			offsetX = layout.Bounds.Width;
		}
		float offsetY = 0f;
		if (layout.Margin < 0.0)
		{
			offsetY = layout.Bounds.Height;
		}
		// OffsetY and Margin go into the first and fourth matrix slots and the computed offsets
		// into the last two; the other two slots stay zero.
		TransformMatrix matrix = new TransformMatrix((float)layout.OffsetY, 0f, 0f, (float)layout.Margin, offsetX, offsetY);
		brush.Transform().ahbe(matrix, System.Drawing.Drawing2D.MatrixOrder.Append);
	}
	public BoxLayout()
	{
		this.abol = new RectangleInsets2();
	}
}
