/*
 * Provides a basic element that returns fixed defaults for most layout queries: empty text and
 * label, zero padding, baseline and weight, unit scale, undefined style, and not empty or
 * floating. Its position is held in a RectangleF whose location can be read and set, and Center
 * derives the midpoint from that rectangle. Anchor-to-integer entries added through AddEntry go
 * into a Hashtable, and enumerating the element walks that table; the element's own IEnumerator
 * members throw instead of iterating.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// 描述所有最基本描述对象的共性
/// </summary>
internal class BasicElement : Element2, IEnumerable, IEnumerator
{
	private RectangleF bounds;
	private DrawingGroup options;
	private Hashtable lookup;

	internal BasicElement()
	{
		lookup = new Hashtable();
		options = new DrawingGroup();
		// Starts as an empty rectangle, so Location and Center both report (0,0) until a location
		// is set.
		bounds = RectangleF.Empty;
	}

	internal override PointF Location()
	{
		return bounds.Location;
	}

	internal override void Location(PointF inst_sgsPoint)
	{
		bounds.Location = inst_sgsPoint;
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal override string Text()
	{
		return "";
	}

	internal override RectangleF Margin()
	{
		return Rectangle.Empty;
	}

	internal override void Bounds(RectangleF inst_gssBound)
	{
	}

	internal override float Padding()
	{
		return 0f;
	}

	internal override PointF Center()
	{
		RectangleF rectangle = Bounds();
		// The midpoint is half the size added to the top-left corner; bounds at (10,20) sized 40
		// by 10 give (30,25).
		return new PointF((float)rectangle.Width / 2f + Bounds().X, (float)rectangle.Height / 2f + Bounds().Y);
	}

	internal override float Baseline()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Label()
	{
		return "";
	}

	internal override float Scale()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		// Enumeration yields DictionaryEntry pairs of Anchor keys and integer values in hash
		// order, not in the order they were added.
		return Lookup().GetEnumerator();
	}

	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	bool System.Collections.IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("卥攠協戤j", 0));
	}

	void System.Collections.IEnumerator.Reset()
	{
		Reset();
	}

	internal override void Draw(IPageCanvas canvas)
	{
	}

	internal void AddEntry(Anchor anchor, int val_Object)
	{
		// Hashtable.Add throws ArgumentException when the same anchor is added twice, and it
		// rejects a null anchor as well.
		Lookup().Add(anchor, val_Object);
	}

	internal DrawingGroup Options()
	{
		return options;
	}

	internal void Options(DrawingGroup value)
	{
		options = value;
	}

	internal override bool IsEmpty()
	{
		return false;
	}

	public override object Current
	{
		get
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
	}

	internal override float Weight()
	{
		return 0f;
	}

	internal override bool IsFloating()
	{
		return false;
	}

	internal Hashtable Lookup()
	{
		return lookup;
	}
}
