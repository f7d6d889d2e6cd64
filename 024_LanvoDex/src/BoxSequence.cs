/*
 * Wraps an ImageElement as a flow element whose bounds come from the image's location and size at
 * construction. Most text, style and layout queries return fixed neutral values, and the
 * enumeration members throw. Accept hands the render context a fresh ImageElement built from the
 * wrapped image. An optional index and a marked flag are kept for callers to read and set.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class BoxSequence : FlowElement, IEnumerable, IEnumerator
{
	/// <summary>
	/// The wrapped image; its location, size and data are read again on each Accept call.
	/// </summary>
	private ImageElement image;

	/// <summary>
	/// Set from the image in the constructor and afterwards changed only by Location(PointF).
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Stays -1 when the one-argument constructor is used; otherwise it holds the value passed in.
	/// </summary>
	private int index;

	private bool marked;

	internal BoxSequence(ImageElement image)
	{
		this.index = -1;
		this.image = image;
		SizeF sizeF = image.Size();
		sizeF.Width /= 1f;
		sizeF.Height /= 1f;
		this.bounds = new RectangleF(image.Location(), sizeF);
	}

	internal BoxSequence(ImageElement image, int index)
	{
		this.index = -1;
		this.image = image;
		SizeF sizeF = image.Size();
		sizeF.Width /= 1f;
		sizeF.Height /= 1f;
		this.index = index;
		this.bounds = new RectangleF(image.Location(), sizeF);
	}

	internal override PointF Location()
	{
		return this.bounds.Location;
	}

	internal override void Location(PointF location)
	{
		this.bounds.Location = location;
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	internal override string Label()
	{
		return "";
	}

	internal override RectangleF Area()
	{
		return Rectangle.Empty;
	}

	internal override void Bounds(RectangleF bounds)
	{
	}

	internal override float Rotation()
	{
		return 0f;
	}

	/// <summary>
	/// Midpoint of the bounds: at (10, 20) with size 100 x 50 this gives (60, 45).
	/// </summary>
	internal override PointF Center()
	{
		RectangleF rectangleF = this.Bounds();
		return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
	}

	internal override float Opacity()
	{
		return 0f;
	}

	internal override FontStyle TextStyle()
	{
		return FontStyle.Undefined;
	}

	internal override string Text()
	{
		return "";
	}

	internal override float Zoom()
	{
		return 1f;
	}

	/// <summary>
	/// Enumeration is not supported: this method, MoveNext, Reset and Value all throw
	/// InvalidOperationException.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException("");
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("");
	}

	bool IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException("");
	}

	void IEnumerator.Reset()
	{
		this.Reset();
	}

	/// <summary>
	/// Builds the new element from the wrapped image, not from bounds, so a position set through
	/// Location(PointF) does not change what is added here.
	/// </summary>
	internal override void Accept(RenderContext context)
	{
		SizeF sizeF = this.image.Size();
		sizeF.Width /= 1f;
		sizeF.Height /= 1f;
		context.Add(new ImageElement(this.image.Location(), sizeF, this.image.Data()));
	}

	internal override bool IsCollapsed()
	{
		return false;
	}

	public override object Value()
	{
		throw new InvalidOperationException("");
	}

	public byte[] Content()
	{
		return this.image.Data();
	}

	internal override float Spacing()
	{
		return 0f;
	}

	internal override bool IsWrapped()
	{
		return false;
	}

	internal bool Marked()
	{
		return this.marked;
	}

	internal void Marked(bool marked)
	{
		this.marked = marked;
	}

	public int Index()
	{
		return this.index;
	}
}
