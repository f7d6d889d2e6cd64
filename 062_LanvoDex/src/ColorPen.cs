/*
 * Adapts a brush into a pen by keeping the brush and a PenSettings built from the brush's colour
 * at full opacity. The pen can be read or swapped through NativePen, and rendering through it is
 * not supported.
 */
using System;



internal partial class ColorPen : IOpacity
{
	private readonly IByteProperty brush;

	private PenSettings pen;

	public ColorPen(IByteProperty brush)
	{
		this.brush = brush;
		// Opacity 1.0 gives alpha 255 for an RgbColor brush; any other brush gives ArgbColor(0, 0,
		// 0).
		this.pen = new PenSettings(RenderConverter.ToColor(brush, 1.0));
	}

	public ColorPen(IByteProperty brush, float width)
	{
		this.brush = brush;
		this.pen = new PenSettings(RenderConverter.ToColor(brush, 1.0), width);
	}

	public object NativePen
	{
		get
		{
			return this.pen;
		}
		set
		{
			// Throws InvalidCastException unless the value is a PenSettings.
			this.pen = (PenSettings)value;
		}
	}

	public IByteProperty Color
	{
		get
		{
			return this.brush;
		}
	}

	/// <summary>
	/// Reads and writes the pen's stroke width, which IOpacity.Width also returns.
	/// </summary>
	public float Opacity
	{
		get
		{
			return this.pen.Width;
		}
		set
		{
			this.pen.Width = value;
		}
	}

	float IOpacity.Width
	{
		get
		{
			return this.Opacity;
		}
	}

	public void Render(IPathGeometry path, float x, float y)
	{
		throw new NotSupportedException();
	}
}
