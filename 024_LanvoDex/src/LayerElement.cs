/*
 * Renders a layer by taking image data from its fill for the context's color space and wrapping it
 * in a graphics context. It then applies the clip to the fill's bounds and draws the stroke over
 * geometry read from the same data. When the layer is visible it appends a rotation about the
 * context center, and it always appends a scale, in that order. Missing image data returns a
 * transparent fallback result at once. The fill, transform, stroke and clip getters create and
 * store a default instance when the field is null, so they never return null, even after null is
 * set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal	partial class	LayerElement
:	IFillSpec
,	IFillProvider
{
	public override RenderResult Render(RenderContext context)
	{
		byte[]	imageData;
		GraphicsContext	graphics;
		if ((imageData = this.Fill().GetImageData(context.ColorSpace())) == null)
		{
			return new FallbackResult(ArgbColor.Transparent);
		}
		graphics = new GraphicsContext(imageData);
		this.Clip().Apply(graphics, context, this.Fill().Bounds());
		this.DrawStroke(graphics, context, imageData);
		this.ApplyCenterTransform(graphics, context);
		this.ApplyScale(graphics, context);
		return graphics;
	}

	public override void Accept(BrushSource source)
	{
	}

	public override IFillSpec Clone()
	{
		// Transform, stroke and fill are copied only when present, while opacity and visibility
		// are copied as plain values.
		var	copy = new LayerElement();
		copy.Opacity(this.Opacity());
		copy.IsVisible(this.IsVisible());
		if (this.transform != null)
		{
			copy.Transform(this.transform.Copy());
		}
		if (this.stroke != null)
		{
			copy.Stroke(this.stroke.Copy());
		}
		if (this.fill != null)
		{
			copy.Fill(this.fill.Copy());
		}
		return copy;
	}

	public override ArgbColor Background(RenderContext context)
	{
		return ArgbColor.Black;
	}

	[SpecialName()]
	public Brush Fill()
	{
		return (this.fill = this.fill ?? new Brush());
	}

	[SpecialName()]
	public void Fill(Brush brush)
	{
		this.fill = brush;
	}

	[SpecialName()]
	public uint Opacity()
	{
		return this.opacity;
	}

	[SpecialName()]
	public void Opacity(uint value)
	{
		this.opacity = value;
	}

	[SpecialName()]
	public bool IsVisible()
	{
		return this.isVisible;
	}

	[SpecialName()]
	public void IsVisible(bool value)
	{
		this.isVisible = value;
	}

	[SpecialName()]
	public ElementTransform Transform()
	{
		return (this.transform = this.transform ?? new ElementTransform());
	}

	[SpecialName()]
	public void Transform(ElementTransform value)
	{
		this.transform = value;
	}

	[SpecialName()]
	public StrokeStyle Stroke()
	{
		return (this.stroke = this.stroke ?? new Pen());
	}

	[SpecialName()]
	public void Stroke(StrokeStyle value)
	{
		this.stroke = value;
	}

	[SpecialName()]
	internal ClipPath Clip()
	{
		return (this.clip = this.clip ?? new DefaultClipPath());
	}

	[SpecialName()]
	internal void Clip(ClipPath value)
	{
		this.clip = value;
	}

	internal	RectangleF ClipBounds(float width, float height)
	{
		// Example: width 100 and height 50 give the area (0,0,100,50). A transformed rectangle
		// that reaches past it is cut back to that area, and RectangleF.Intersect yields
		// RectangleF.Empty when the two do not overlap.
		var area = new RectangleF(0f, 0f, width, height);
		RectangleF rectangleF = this.Transform().TransformBounds(area);
		rectangleF = RectangleF.Intersect(rectangleF, area);
		return rectangleF;
	}

	public LayerElement()
	{
		// Starts with a transform set, so Clone normally copies one.
		this.transform = new ElementTransform();
	}

	private void DrawStroke(GraphicsContext graphics, RenderContext context, byte[] imageData)
	{
		Geometry geometry = GeometryReader.Read(imageData);
		geometry = this.AdjustGeometry(geometry);
		graphics.SetBounds(this.ClipBounds((float)geometry.Width(), (float)geometry.Height()));
		this.Stroke().Draw(graphics, context, geometry);
	}

	private Geometry AdjustGeometry(Geometry geometry)
	{
		// Zero opacity leaves the geometry as read; any other value is passed as both final
		// arguments of CreateRounded.
		if (this.Opacity() == 0u)
		{
			return geometry;
		}
		return Geometry.CreateRounded((double)geometry.Left(), (double)geometry.Top(), (double)geometry.Right(), (double)geometry.Bottom(), (double)this.Opacity(), (double)this.Opacity());
	}

	private void ApplyCenterTransform(GraphicsContext graphics, RenderContext context)
	{
		if (!this.IsVisible())
		{
			return;
		}
		RectangleF rectangleF = context.Bounds();
		// The pivot is half the bounds' width and height measured from the origin, not offset by
		// the bounds' X and Y.
		PointF pointF = new PointF(rectangleF.Width / 2f, context.Bounds().Height / 2f);
		MatrixTransform matrix = MatrixHelper.CreateRotation(context, pointF);
		graphics.Matrix().Multiply(matrix, MatrixOrder.Append);
	}

	private void ApplyScale(GraphicsContext graphics, RenderContext context)
	{
		// Each axis gets an offset equal to the bounds' extent only when that axis's scale is
		// negative. For example, bounds of 100 by 50 with ScaleX -1 and ScaleY 2 give an x offset
		// of 100 and a y offset of 0.
		float num;
		if (context.ScaleY() < 0.0)
		{
			RectangleF rectangleF = context.Bounds();
			num = rectangleF.Height;
		}
		else
		{
			num = 0f;
		}
		float y = num;
		if (context.ScaleX() < 0.0)
		{
			RectangleF rectangleF = context.Bounds();
			num = rectangleF.Width;
		}
		else
		{
			num = 0f;
		}
		var matrix	=new MatrixTransform((float)context.ScaleX(), 0.0f, 0.0f, (float)context.ScaleY(), num, y);
		// Appended after the rotation, so this matrix is applied after it.
		graphics.Matrix().Multiply(matrix, MatrixOrder.Append);
	}
}
