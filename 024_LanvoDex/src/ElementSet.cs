/*
 * A layout node that holds a keyed table of integer entries and a style group instead of
 * positioned children, and reports neutral geometry and empty text. Only SetLocation changes its
 * rectangle, since SetBounds does nothing. Enumeration goes through GetEnumerator2 over the table,
 * while the node's own IEnumerator members throw.
 */
using System;
using System.Collections;
using System.Drawing;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementSet : LayoutNode, IEnumerable, IEnumerator
{
	internal ElementSet()
	{
		this.entries = new Hashtable();
		this.styles = new ElementGroup2();
		this.bounds = RectangleF.Empty;
	}

	internal override PointF Location()
	{
		return this.bounds.Location;
	}

	/// <summary>
	/// Moves the rectangle but keeps its size, which stays empty unless code writes the bounds
	/// field directly.
	/// </summary>
	internal override void SetLocation(PointF A_0)
	{
		this.bounds.Location = A_0;
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	/// <summary>
	/// Yields the table's DictionaryEntry pairs of key and integer.
	/// </summary>
	public override IEnumerator GetEnumerator2()
	{
		return this.Entries().GetEnumerator();
	}

	internal override string Text()
	{
		return "";
	}

	internal override RectangleF ContentBounds()
	{
		return Rectangle.Empty;
	}

	/// <summary>
	/// Ignores the rectangle, so this node cannot be resized through this method.
	/// </summary>
	internal override void SetBounds(RectangleF A_0)
	{
	}

	internal override float Padding()
	{
		return 0f;
	}

	/// <summary>
	/// The node's own cursor is not supported; iteration goes through GetEnumerator2.
	/// </summary>
	public override bool MoveNext()
	{
		throw new InvalidOperationException("");
	}

	/// <summary>
	/// Midpoint of the stored rectangle; bounds at (10, 20) sized 40 by 30 give (30, 35).
	/// </summary>
	internal override PointF Center()
	{
		RectangleF rectangleF = this.Bounds();
		return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
	}

	internal override float Margin()
	{
		return 0f;
	}

	internal override void Accept(LayoutVisitor A_0)
	{
	}

	public override void Reset()
	{
		throw new InvalidOperationException("");
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException when the key is already present, so each key can be
	/// added only once.
	/// </summary>
	internal void AddEntry(ElementKey A_0, int A_1)
	{
		this.Entries().Add(A_0, A_1);
	}

	internal ElementGroup2 Style()
	{
		return this.styles;
	}

	internal void SetStyle(ElementGroup2 A_0)
	{
		this.styles = A_0;
	}

	internal override bool IsEmpty()
	{
		return false;
	}

	public override object Current
	{
		get
		{
			throw new InvalidOperationException("");
		}
	}

	internal override float Rotation()
	{
		return 0f;
	}

	internal override PageFontStyle FontStyle()
	{
		return PageFontStyle.Undefined;
	}

	internal override string Label()
	{
		return "";
	}

	internal override bool IsLocked()
	{
		return false;
	}

	internal override float Scale()
	{
		return 1f;
	}

	internal Hashtable Entries()
	{
		return this.entries;
	}

	private Hashtable entries;

	internal ElementGroup2 styles;

	internal RectangleF bounds;
}
