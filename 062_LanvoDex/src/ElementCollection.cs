/*
 * Holds a table that maps shape paths to integer offsets, together with a style node, behind the
 * layout-element interface. Paths are added with Register and read back through Entries or by
 * enumerating the object, which walks the table's DictionaryEntry pairs. Apart from a bounds
 * location that can be read and moved, the element reports empty text, zero padding, spacing and
 * ascent, a margin of 1, and is neither visible nor a container.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;

internal class ElementCollection : LayoutElement, IEnumerable, IEnumerator
{
	/// <summary>
	/// Only the Location setter changes this rectangle, so width and height stay zero from
	/// construction onward.
	/// </summary>
	private RectangleF bounds;

	private DocumentNode styleSheet;

	private Hashtable offsetTable;

	internal ElementCollection()
	{
		offsetTable = new Hashtable();
		styleSheet = new DocumentNode();
		bounds = RectangleF.Empty;
	}

	internal override PointF Location()
	{
		return bounds.Location;
	}

	internal override void Location(PointF location)
	{
		bounds.Location = location;
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal override string Text()
	{
		return "";
	}

	internal override float Padding()
	{
		return 0f;
	}

	/// <summary>
	/// Returns the centre of the bounds; with the zero size kept here this equals Location, e.g.
	/// location (10, 20) gives (10, 20).
	/// </summary>
	internal override PointF Origin()
	{
		RectangleF rect = Bounds();
		return new PointF(rect.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Spacing()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Caption()
	{
		return "";
	}

	internal override float Margin()
	{
		return 1f;
	}

	/// <summary>
	/// Enumeration goes through the Hashtable's own enumerator; this object's MoveNext, Reset and
	/// Current3 throw InvalidOperationException, so callers must use GetEnumerator.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return Entries().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(PdfNamedAction.DecryptString("", 11));
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.DecryptString("", 13));
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	internal override void Accept(RenderContext context)
	{
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException if the path is already registered and
	/// ArgumentNullException for a null path.
	/// </summary>
	internal void Register(ShapePath path, int offset)
	{
		Entries().Add(path, offset);
	}

	internal DocumentNode Style()
	{
		return styleSheet;
	}

	internal void Style(DocumentNode style)
	{
		styleSheet = style;
	}

	internal override bool IsContainer()
	{
		return false;
	}

	public override object Current3()
	{
		throw new InvalidOperationException(PdfNamedAction.DecryptString("", 5));
	}

	internal override float Ascent()
	{
		return 0f;
	}

	internal override bool IsVisible()
	{
		return false;
	}

	internal Hashtable Entries()
	{
		return offsetTable;
	}
}
