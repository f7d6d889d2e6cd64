/*
 * A page element that carries only a rectangle, a table of path-to-index entries and a layout
 * state. Its other Element overrides return fixed neutral values: empty text and label, zero
 * rotation, opacity and weight, scale 1, and an empty clip. Entries are walked through
 * GetEnumerator2, because MoveNext, Reset and CurrentItem throw.
 */
using Spire.License;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

internal partial class LayoutNode : Element, IEnumerable, IEnumerator
{
	internal LayoutNode()
	{
		this.entries = new Hashtable();
		this.layoutState = new LayoutState();
		// Bounds start empty, so location and center stay at the origin until they are set.
		this.bounds = RectangleF.Empty;
	}

	internal override PointF Location()
	{
		return this.bounds.Location;
	}

	internal override void SetLocation(PointF location)
	{
		// Moves the rectangle in place; its width and height stay unchanged.
		this.bounds.Location = location;
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	internal override string Text()
	{
		return "";
	}

	internal override RectangleF ClipBounds()
	{
		return Rectangle.Empty;
	}

	internal override void SetClipBounds(RectangleF clipBounds)
	{
	}

	internal override float Rotation()
	{
		return 0f;
	}

	internal override PointF Center()
	{
		RectangleF rectangleF = this.Bounds();
		// Bounds of (10, 20, 100, 40) give a center of (60, 40).
		return new PointF(rectangleF.Width / 2f + this.Bounds().X, this.Bounds().Height / 2f + this.Bounds().Y);
	}

	internal override float Opacity()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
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

	public override IEnumerator GetEnumerator2()
	{
		// Enumerating the Hashtable yields DictionaryEntry pairs of path and index, in no set
		// order.
		return this.Entries().GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("参数错误");
	}

	public override void Reset()
	{
		throw new InvalidOperationException("参数错误");
	}

	internal override void Accept(LayoutVisitor visitor)
	{
	}

	internal void AddEntry(GraphicsPath2 path, int index)
	{
		// Hashtable.Add throws on a null or duplicate path, so each path can be entered only once.
		this.Entries().Add(path, index);
	}

	internal LayoutState Layout()
	{
		return this.layoutState;
	}

	internal void SetLayout(LayoutState state)
	{
		this.layoutState = state;
	}

	internal override bool IsEmpty()
	{
		return false;
	}

	public override object CurrentItem()
	{
		throw new InvalidOperationException("参数错误");
	}

	internal override float Weight()
	{
		return 0f;
	}

	internal override bool IsSelected()
	{
		return false;
	}

	internal Hashtable Entries()
	{
		return this.entries;
	}
}
