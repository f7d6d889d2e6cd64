/*
 * Holds a hashtable that maps ShapePath keys to integers, alongside a ContentStream, and reports
 * fixed neutral values for its text, style, angle, scale, padding and spacing. Entries are added
 * through RegisterEntry and read back through Entries or by enumerating the element, which hands
 * out the hashtable's own enumerator. The element's own MoveNext, Reset and Current throw, so
 * callers must iterate through GetEnumerator. Only the location of its bounds can change.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using Spire.License;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementCollection : LayoutElement, IEnumerable, IEnumerator
{
	/// <summary>
	/// Keys are ShapePath instances and values are the integers passed to RegisterEntry; Hashtable
	/// rejects duplicate and null keys.
	/// </summary>
	private Hashtable entries;

	private ContentStream resources;

	/// <summary>
	/// Starts empty; SetLocation moves it, but SetBounds ignores its argument, so the size stays
	/// zero.
	/// </summary>
	private RectangleF bounds;

	internal ElementCollection()
	{
		this.entries = new Hashtable();
		this.resources = new ContentStream();
		this.bounds = RectangleF.Empty;
	}

	[SpecialName]
	internal override PointF GetLocation()
	{
		return this.bounds.Location;
	}

	[SpecialName]
	internal override void SetLocation(PointF A_0)
	{
		this.bounds.Location = A_0;
	}

	[SpecialName]
	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	[SpecialName]
	internal override string Text()
	{
		return "";
	}

	[SpecialName]
	internal override RectangleF DefaultBounds()
	{
		return Rectangle.Empty;
	}

	[SpecialName]
	internal override void SetBounds(RectangleF A_0)
	{
	}

	[SpecialName]
	internal override float Padding()
	{
		return 0f;
	}

	[SpecialName]
	internal override PointF Center()
	{
		// Midpoint of the bounds: X 10, Y 20, width 100 and height 40 give (60, 40).
		RectangleF rectangleF = this.Bounds();
		return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
	}

	[SpecialName]
	internal override float Angle()
	{
		return 0f;
	}

	[SpecialName]
	internal override FontStyle Style()
	{
		return FontStyle.Undefined;
	}

	[SpecialName]
	internal override string Label()
	{
		return "";
	}

	[SpecialName]
	internal override float Scale()
	{
		return 1f;
	}

	/// <summary>
	/// Walks the hashtable and yields DictionaryEntry items, not child elements.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return this.Entries().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((LayoutElement)this).GetEnumerator();
	}

	/// <summary>
	/// Always throws, so iteration has to go through GetEnumerator.
	/// </summary>
	public override bool MoveNext()
	{
		int lMCode = 1;
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", lMCode));
	}

	bool IEnumerator.MoveNext()
	{
		return ((LayoutElement)this).MoveNext();
	}

	public override void Reset()
	{
		int lMCode = 2;
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", lMCode));
	}

	void IEnumerator.Reset()
	{
		((LayoutElement)this).Reset();
	}

	internal override void Render(RenderContext A_0)
	{
	}

	internal void RegisterEntry(ShapePath A_0, int A_1)
	{
		// Hashtable.Add throws ArgumentException if this ShapePath is already registered.
		this.Entries().Add(A_0, A_1);
	}

	[SpecialName]
	internal ContentStream Resources()
	{
		return this.resources;
	}

	[SpecialName]
	internal void SetResources(ContentStream A_0)
	{
		// Replaces the stream reference, so the earlier stream is no longer held here.
		this.resources = A_0;
	}

	[SpecialName]
	internal override bool IsEmpty()
	{
		return false;
	}

	[SpecialName]
	public override object Current()
	{
		int lMCode = 13;
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", lMCode));
	}

	[SpecialName]
	internal override float LineSpacing()
	{
		return 0f;
	}

	[SpecialName]
	internal override bool IsHidden()
	{
		return false;
	}

	[SpecialName]
	internal Hashtable Entries()
	{
		return this.entries;
	}
}
