/*
 * Serves as a positioned fragment that carries a table mapping Marker keys to integer indexes,
 * plus a FragmentFormat and a bounds rectangle. Most of the fragment queries return fixed neutral
 * values: empty text and font name, angle 0, scale 1, font size 0, baseline 0, undefined style,
 * and never blank or a break. Enumerating it walks the index table. Its own MoveNext, Reset and
 * Children throw, so it cannot act as its own enumerator. Render draws nothing.
 */
using System;
using System.Collections;

using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class IndexedFragment : IFragment, IEnumerable, IEnumerator
{
	internal IndexedFragment()
	{
		this.indexes = new Hashtable();
		this.format = new FragmentFormat();
		// Bounds start as RectangleF.Empty, so Origin reads (0,0) and Center reads (0,0) until a
		// location is set.
		this.bounds = RectangleF.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Origin()
	{
		return this.bounds.Location;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void Origin(PointF origin)
	{
		// Only the location moves; the width and height already in the bounds are kept.
		this.bounds.Location = origin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string Text()
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float Angle()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Center()
	{
		RectangleF rectangleF = this.Bounds();
		// Returns the midpoint of the bounds: bounds at (10,20) with size 40×8 give (30,24).
		return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float FontSize()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override FontStyle Style()
	{
		return FontStyle.Undefined;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string FontName()
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float Scale()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		// Yields the Hashtable's DictionaryEntry pairs of marker and index, in the table's own
		// order.
		return this.Indexes().GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("");
	}

	public override void Reset()
	{
		throw new InvalidOperationException("");
	}

	internal override void Render(RenderContext context)
	{
	}

	internal void AddIndex(Marker marker, int index)
	{
		// Hashtable.Add throws ArgumentException if the same marker is added twice, so each marker
		// maps to exactly one index.
		this.Indexes().Add(marker, index);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FragmentFormat Format()
	{
		return this.format;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Format(FragmentFormat value)
	{
		this.format = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsBlank()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object Children()
	{
		throw new InvalidOperationException("");
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float Baseline()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsBreak()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Hashtable Indexes()
	{
		return this.indexes;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	void IEnumerator.Reset()
	{
		Reset();
	}
}
