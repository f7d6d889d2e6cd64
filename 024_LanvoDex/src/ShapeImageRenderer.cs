/*
 * Base for shape effects that rasterise a layout element into PNG bytes. By default Apply returns
 * null and IsEnabled is false, so a subclass must override both to take effect. RenderToBytes
 * scales the element by Scale3, measures it with a shared BoundsMeasurer, sizes a bitmap from
 * those bounds and draws the element into it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal abstract class ShapeImageRenderer : IShapeEffect
{
	protected readonly ActionContext model;

	protected readonly PsUnits units;

	private BoundsMeasurer measurer;

	public abstract DmlShapeEffectType GetEffectType();

	internal ShapeImageRenderer(ActionContext model, PsUnits units)
	{
		this.model = model;
		this.units = units;
	}

	public virtual LayoutElement2 Apply(LayoutElement2 element)
	{
		return null;
	}

	public virtual bool IsEnabled
	{
		get
		{
			return false;
		}
	}

	protected byte[] RenderPng(LayoutElement2 element)
	{
		return RenderToBytes(element, 96f, ArgbColor.abhb);
	}

	/// <summary>
	/// The scale is appended before measuring, so the bounds are in scaled space. The translation
	/// by -X and -Y is appended after it, so the content's top-left lands at pixel 0,0 and the
	/// bitmap, sized from the bounds' width and height at dpi, fits it. The background is filled
	/// over the whole bitmap before drawing, and the image is saved as PNG to a memory stream.
	/// </summary>
	protected byte[] RenderToBytes(LayoutElement2 element, float dpi, ArgbColor background)
	{
		LayoutElement2 container = new LayoutElement2();
		container.Add3(element);
		container.SetParentElement(new TransformMatrix2());
		container.Page.alhg(Scale3, Scale3, MatrixOrder.Append);
		RectangleF bounds = GetGraphics().MeasureBounds(container);
		int width = UnitConverter.ScalePointsByDpiInt(bounds.Width, dpi);
		int height = UnitConverter.ScalePointsByDpiInt(bounds.Height, dpi);
		container.Page.alhe(-bounds.X, -bounds.Y, MatrixOrder.Append);
		using (BitmapImage image = new BitmapImage(width, height, dpi, dpi))
		{
			using (GraphicsScope scope = new GraphicsScope(image))
			{
				scope.FillRectangle(background, 0f, 0f, image.GetWidth(), image.GetHeight());
				GraphicsRenderer renderer = new GraphicsRenderer();
				renderer.uqg((TreeNode)container, scope.GetGraphics());
			}
			using (MemoryStream stream = new MemoryStream())
			{
				image.SaveToStream(stream, LanvoDex.General.Paper.Base.FileFormat.Png);
				return GeneralUtils.ReadStreamToBytes(stream);
			}
		}
	}

	/// <summary>
	/// The reciprocal of the units' integer value; for example, a value of 20 gives 0.05. Since
	/// this is float division, a value of 0 gives infinity rather than an exception.
	/// </summary>
	protected float Scale3
	{
		get
		{
			return 1f / (int)units;
		}
	}

	/// <summary>
	/// Creates the BoundsMeasurer on first use and reuses it for later measurements.
	/// </summary>
	protected BoundsMeasurer GetGraphics()
	{
		if (measurer == null)
		{
			measurer = new BoundsMeasurer();
		}
		return measurer;
	}
}
