/*
 * Holds a keyed table of ElementKey-to-int registrations and an AxisLine context, and presents
 * them as an element whose geometry and styling are fixed neutral values. Enumerating it walks the
 * table's entries through the Hashtable's own enumerator. The class's own MoveNext, Reset and
 * Current always throw, so callers must iterate through GetEnumerator rather than use the list as
 * its own cursor.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementList : ElementBase, IEnumerable, IEnumerator
{
	private Hashtable items;

	private AxisLine context;

	/// <summary>
	/// Starts empty, and in this class only SetLocation changes it, so its width and height stay
	/// zero.
	/// </summary>
	private RectangleF bounds;

	internal ElementList()
	{
		items = new Hashtable();
		context = new AxisLine();
		bounds = RectangleF.Empty;
	}

	internal override PointF Location()
	{
		return bounds.Location;
	}

	internal override void SetLocation(PointF location)
	{
		bounds.Location = location;
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal override string Label()
	{
		return "";
	}

	internal override RectangleF DefaultBounds()
	{
		return Rectangle.Empty;
	}

	internal override void SetBounds(RectangleF rect)
	{
	}

	internal override float Padding()
	{
		return 0f;
	}

	/// <summary>
	/// Because the bounds keep zero size, the result is the same point as Location().
	/// </summary>
	internal override PointF Center()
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

	internal override string Title()
	{
		return "";
	}

	internal override float Zoom()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		return Items().GetEnumerator();
	}

	/// <summary>
	/// The cast to ElementBase dispatches virtually back to the override above, so both enumeration
	/// paths return the table's enumerator.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((ElementBase)this).GetEnumerator();
	}

	/// <summary>
	/// Always throws; iteration goes through the enumerator that GetEnumerator returns.
	/// </summary>
	public override bool MoveNext()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
	}

	bool IEnumerator.MoveNext()
	{
		return ((ElementBase)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	void IEnumerator.Reset()
	{
		((ElementBase)this).Reset();
	}

	internal override void Accept(DrawingVisitor visitor)
	{
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException when the key is already present and
	/// ArgumentNullException for a null key, so each key can be registered only once.
	/// </summary>
	internal void Register(ElementKey key, int value)
	{
		Items().Add(key, value);
	}

	internal AxisLine Context()
	{
		return context;
	}

	internal void SetContext(AxisLine value)
	{
		context = value;
	}

	internal override bool IsHidden()
	{
		return false;
	}

	public override object Current()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
	}

	internal override float Opacity()
	{
		return 0f;
	}

	internal override bool IsSelectable()
	{
		return false;
	}

	internal Hashtable Items()
	{
		return items;
	}
}
