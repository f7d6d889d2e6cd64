/*
 * Pairs a RenderTarget colour with a Pen2 built from it at full alpha, where ConvertColor turns 1
 * into 255, and passes width reads and writes through to that pen.
 */
using System;
using System.Drawing.Drawing2D;

internal class ColoredPen: PenBase {
	private readonly RenderTarget color;
	private Pen2 pen;

	public ColoredPen(RenderTarget color) {
		this.color = color;
		pen = new Pen2(DrawingConverter.ConvertColor(color, 1));
	}

	public ColoredPen(RenderTarget color, float width) {
		this.color = color;
		pen = new Pen2(DrawingConverter.ConvertColor(color, 1), width);
	}

	public object GetPen() {
		return pen;
	}

	/// <summary>
	/// Replaces only the pen, so GetColor keeps returning the colour given to the constructor.
	/// </summary>
	public void SetPen(object value) {
		pen = (Pen2)value;
	}

	public RenderTarget GetColor() {
		return color;
	}

	public float GetWidth() {
		return pen.GetWidth();
	}

	public void SetWidth(float width) {
		pen.SetWidth(width);
	}

	public void DrawPath(IGraphicsContext path, float x, float y) {
		throw new NotSupportedException();
	}
}
