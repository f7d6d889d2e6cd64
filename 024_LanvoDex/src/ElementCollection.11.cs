/*
 * Stores entries in a Hashtable alongside a DefaultSeriesLayout and a bounds rectangle, while most
 * ElementBase2 overrides return fixed values. Entries go in through AddEntry and are read back
 * through Items or GetEnumerator2. The IEnumerator members always throw, so callers must enumerate
 * through GetEnumerator2.
 */
using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementCollection : ElementBase2, IEnumerable, IEnumerator
{
	private Hashtable items;

	private DefaultSeriesLayout layout;

	private RectangleF bounds;

	internal ElementCollection()
	{
		items = new Hashtable();
		layout = new DefaultSeriesLayout();
		// Only SetLocation ever changes this rectangle and SetBounds ignores its argument, so its
		// width and height stay zero and Center equals the location.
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

	internal override void SetBounds(RectangleF value)
	{
	}

	internal override float Margin()
	{
		return 0f;
	}

	internal override PointF Center()
	{
		RectangleF rectangleF = Bounds();
		return new PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Offset()
	{
		return 0f;
	}

	internal override FontStyle Style()
	{
		return FontStyle.Undefined;
	}

	internal override string Name()
	{
		return "";
	}

	internal override float Scale()
	{
		return 1f;
	}

	/// <summary>
	/// Yields DictionaryEntry pairs from the Hashtable, with the element as key and its index as
	/// value, in no defined order.
	/// </summary>
	public override IEnumerator GetEnumerator2()
	{
		return Items().GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("Illegal operation from:\r\n");
	}

	public override void Reset()
	{
		throw new InvalidOperationException("Illegal operation from:\r\n");
	}

	internal override void Draw(Canvas2 canvas)
	{
	}

	/// <summary>
	/// The element is the Hashtable key, so adding the same element twice or a null element throws,
	/// while different elements may share an index.
	/// </summary>
	internal void AddEntry(ElementCollection2 element, int index)
	{
		Items().Add(element, index);
	}

	internal DefaultSeriesLayout GetLayout()
	{
		return layout;
	}

	internal void SetLayout(DefaultSeriesLayout value)
	{
		layout = value;
	}

	internal override bool IsFinal()
	{
		return false;
	}

	public override object GetCurrent()
	{
		throw new InvalidOperationException("Illegal operation from:\r\n");
	}

	internal override float Weight()
	{
		return 0f;
	}

	internal override bool IsDirty()
	{
		return false;
	}

	internal Hashtable Items()
	{
		return items;
	}
}
