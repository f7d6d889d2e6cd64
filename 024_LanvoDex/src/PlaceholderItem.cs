/*
 * Represents a non-visible flow element that carries a rectangle, a ChartShapeGroup and a
 * Hashtable of ElementKey-to-int entries filled by Register. Only the location of its bounds can
 * change: SetBounds discards its value, and text, label, padding, spacing and rotation are fixed.
 * Enumerating the item walks the Hashtable, while its own MoveNext, Reset and Current throw
 * InvalidOperationException, so callers must go through GetEnumerator.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal class PlaceholderItem : FlowElement, IEnumerable, IEnumerator
{
	private RectangleF bounds;

	private ChartShapeGroup styles;

	private Hashtable entries;

	internal PlaceholderItem()
	{
		entries = new Hashtable();
		styles = new ChartShapeGroup();
		// Bounds start empty, so GetLocation returns the origin until SetLocation is called.
		bounds = RectangleF.Empty;
	}

	[SpecialName]
	internal override PointF GetLocation()
	{
		return bounds.Location;
	}

	[SpecialName]
	internal override void SetLocation(PointF location)
	{
		// Moves the rectangle while keeping its size.
		bounds.Location = location;
	}

	[SpecialName]
	internal override RectangleF GetBounds()
	{
		return bounds;
	}

	[SpecialName]
	internal override string GetText()
	{
		return "";
	}

	[SpecialName]
	internal override RectangleF EmptyBounds()
	{
		return RectangleF.Empty;
	}

	/// <summary>
	/// The value is discarded, and only SetLocation writes the bounds, so the size stays zero.
	/// </summary>
	[SpecialName]
	internal override void SetBounds(RectangleF value)
	{
	}

	[SpecialName]
	internal override float GetSpacing()
	{
		return 0f;
	}

	[SpecialName]
	internal override PointF GetCenter()
	{
		RectangleF area = GetBounds();
		// Adds half the width and height to X and Y; because the size stays zero, this equals the
		// location.
		return new PointF(area.Width / 2f + GetBounds().X, GetBounds().Height / 2f + GetBounds().Y);
	}

	[SpecialName]
	internal override float GetPadding()
	{
		return 0f;
	}

	[SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	[SpecialName]
	internal override string GetLabel()
	{
		return "";
	}

	[SpecialName]
	internal override float GetScale()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		// Yields the Hashtable's DictionaryEntry pairs in the table's own unspecified order.
		return EntryTable().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((FlowElement)this).GetEnumerator();
	}

	/// <summary>
	/// The explicit IEnumerator members route to these throwing overrides.
	/// </summary>
	public override bool MoveNext()
	{
		throw new InvalidOperationException(PdfNamedAction.b("", 8));
	}

	bool IEnumerator.MoveNext()
	{
		return ((FlowElement)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.b("", 10));
	}

	void IEnumerator.Reset()
	{
		((FlowElement)this).Reset();
	}

	/// <summary>
	/// Does nothing when visited.
	/// </summary>
	internal override void Accept(sprἽ visitor)
	{
	}

	internal void Register(ElementKey key, int value)
	{
		// Hashtable.Add throws ArgumentException for a key already present, so each ElementKey can
		// be registered only once.
		EntryTable().Add(key, value);
	}

	[SpecialName]
	internal ChartShapeGroup Styles()
	{
		return styles;
	}

	[SpecialName]
	internal void SetStyles(ChartShapeGroup value)
	{
		// Stores the value as given, replacing the group made by the constructor.
		styles = value;
	}

	[SpecialName]
	internal override bool IsVisible()
	{
		return false;
	}

	[SpecialName]
	public override object Current()
	{
		throw new InvalidOperationException(PdfNamedAction.b("", 13));
	}

	[SpecialName]
	internal override float GetRotation()
	{
		return 0f;
	}

	[SpecialName]
	internal override bool IsHidden()
	{
		return false;
	}

	[SpecialName]
	internal Hashtable EntryTable()
	{
		return entries;
	}
}
