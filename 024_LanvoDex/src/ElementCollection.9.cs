/*
 * Acts as a page element that draws nothing and reports neutral layout values. It holds a
 * Hashtable from AxisShape keys to integer values, plus one AxisLine. Enumerating it walks the
 * Hashtable, so callers receive DictionaryEntry pairs. Its own IEnumerator members throw instead
 * of iterating. Entries go in through Add2 and are read through Entries, and SetChildren can
 * replace the AxisLine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementCollection : Element, System.Collections.IEnumerable, System.Collections.IEnumerator
{
	/// <summary>
	/// Starts as RectangleF.Empty, and SetBounds ignores its argument. Only SetLocation changes
	/// this field, and only its Location, so the size stays zero.
	/// </summary>
	private RectangleF bounds;
	private AxisLine children;
	private Hashtable entries;

	internal ElementCollection()
	{
		this.entries = new Hashtable();
		this.children = new AxisLine();
		this.bounds = RectangleF.Empty;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Location()
	{
		return this.bounds.Location;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetLocation(PointF A_0)
	{
		this.bounds.Location = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF Bounds()
	{
		return this.bounds;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Caption()
	{
		return "";
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF Frame()
	{
		// Rectangle.Empty converts implicitly to an empty RectangleF.
		return Rectangle.Empty;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetBounds(RectangleF A_0)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Padding()
	{
		return 0f;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF Center()
	{
		// Midpoint of the bounds: bounds at (10, 20) sized 40 by 30 give (30, 35).
		RectangleF rectangleF = this.Bounds();
		return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Indent()
	{
		return 0f;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Name()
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
		// Hands out the Hashtable's own enumerator, which yields DictionaryEntry items and throws
		// if Entries changes during the walk.
		return this.Entries().GetEnumerator();
	}
	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
	public override bool MoveNext()
	{
		int errorNumber = 5;
		// The collection is not its own cursor: MoveNext, Reset and Current all throw, so
		// iteration has to go through GetEnumerator.
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ܰ浲㑴╶漸", errorNumber));
	}
	bool System.Collections.IEnumerator.MoveNext()
	{
		return this.MoveNext();
	}
	public override void Reset()
	{
		int errorNumber = 10;
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ܰ浲㑴╶漸", errorNumber));
	}
	void System.Collections.IEnumerator.Reset()
	{
		this.Reset();
	}
	internal override void Draw(PageCanvas A_0)
	{
	}
	internal void Add2(AxisShape A_0, int A_1)
	{
		// Hashtable.Add throws ArgumentException when the same AxisShape is added twice and
		// ArgumentNullException for a null key; the int is boxed as the value.
		this.Entries().Add(A_0, A_1);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal AxisLine Children()
	{
		return this.children;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetChildren(AxisLine A_0)
	{
		this.children = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsSelectable()
	{
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override object Current()
	{
		int errorNumber = 0;
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ܰ浲㑴╶漸", errorNumber));
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override float Offset()
	{
		return 0f;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsFixed()
	{
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal Hashtable Entries()
	{
		return this.entries;
	}
}
