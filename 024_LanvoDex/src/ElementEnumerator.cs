/*
 * Presents one ImageElement as a layout element. The constructors capture the image's location and
 * size into a bounds rectangle, and the location, bounds and center queries read that rectangle.
 * Rotation, margin, padding, zoom, style, label and caption return fixed neutral values, and
 * selection and locking report false. AppendTo gives the visitor a new ImageElement rebuilt from
 * the wrapped image.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementEnumerator : LayoutElementBase, IEnumerable, IEnumerator
{
	/// <summary>
	/// Source of the data and of the element rebuilt in AppendTo; set once by either constructor.
	/// </summary>
	private ImageElement image;

	private RectangleF bounds;

	/// <summary>
	/// Stays -1 unless the positional constructor supplies a value; Index returns it unchanged.
	/// </summary>
	private int index = -1;

	/// <summary>
	/// False until SetVisible is called; only GetVisible and SetVisible touch it.
	/// </summary>
	private bool visible;

	internal ElementEnumerator(ImageElement element)
	{
		image = element;
		SizeF size = element.GetSize();
		size.Width /= 1f;
		size.Height /= 1f;
		bounds = new RectangleF(element.GetLocation(), size);
	}

	internal ElementEnumerator(ImageElement element, int position)
	{
		image = element;
		SizeF size = element.GetSize();
		size.Width /= 1f;
		size.Height /= 1f;
		index = position;
		bounds = new RectangleF(element.GetLocation(), size);
	}

	internal override PointF Location()
	{
		return bounds.Location;
	}

	internal override void SetLocation(PointF location)
	{
		// Moves only the stored bounds; the wrapped image and the captured size are left as they
		// were.
		bounds.Location = location;
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal override string Label()
	{
		return string.Empty;
	}

	internal override RectangleF EmptyBounds()
	{
		return Rectangle.Empty;
	}

	/// <summary>
	/// Ignores the value, so the size in bounds stays what the constructor captured.
	/// </summary>
	internal override void SetBounds(RectangleF value)
	{
	}

	internal override float Rotation()
	{
		return 0f;
	}

	/// <summary>
	/// Midpoint of bounds: for example, X 10, Y 20, width 40 and height 60 give (30, 50).
	/// </summary>
	internal override PointF CenterPoint()
	{
		RectangleF rectangleF = Bounds();
		return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Margin()
	{
		return 0f;
	}

	internal override FontStyle Style()
	{
		return FontStyle.Undefined;
	}

	internal override string Caption()
	{
		return string.Empty;
	}

	internal override float Zoom()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		throw new InvalidOperationException(PdfNamedAction.LookupString("", 4));
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(PdfNamedAction.LookupString("", 18));
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.LookupString("", 2));
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	/// <summary>
	/// Reads location and size from the image rather than from bounds, so a move made through
	/// SetLocation is not carried into the added element.
	/// </summary>
	internal override void AppendTo(ElementVisitor visitor)
	{
		SizeF size = image.GetSize();
		size.Width /= 1f;
		size.Height /= 1f;
		visitor.Add(new ImageElement(image.GetLocation(), size, image.GetData()));
	}

	internal override bool IsSelected()
	{
		return false;
	}

	public override object Current()
	{
		throw new InvalidOperationException(PdfNamedAction.LookupString("", 8));
	}

	public byte[] Data()
	{
		return image.GetData();
	}

	internal override float Padding()
	{
		return 0f;
	}

	internal override bool IsLocked()
	{
		return false;
	}

	internal bool GetVisible()
	{
		return visible;
	}

	internal void SetVisible(bool value)
	{
		visible = value;
	}

	public int Index()
	{
		return index;
	}
}
