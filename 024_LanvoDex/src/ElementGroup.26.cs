/*
 * Holds a layout rectangle, a StyleSet and a Hashtable registry that maps StyleKey to int values;
 * most geometry and text overrides return fixed values. Enumerating a group walks the registry,
 * and the group's own cursor members throw.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementGroup : PageElement2, IEnumerable, IEnumerator
{
	private RectangleF layoutRect;
	private StyleSet styleSet;
	private Hashtable registry;

	internal ElementGroup()
	{
		registry = new Hashtable();
		styleSet = new StyleSet();
		// Only the location of this rectangle ever changes, through SetOrigin; SetBounds ignores
		// its argument, so the size stays zero.
		layoutRect = RectangleF.Empty;
	}

	internal override PointF Origin()
	{
		return layoutRect.Location;
	}

	internal override void SetOrigin(PointF origin)
	{
		layoutRect.Location = origin;
	}

	internal override RectangleF Bounds()
	{
		return layoutRect;
	}

	internal override string Text()
	{
		return "";
	}

	internal override RectangleF EmptyBounds()
	{
		return Rectangle.Empty;
	}

	internal override void SetBounds(RectangleF bounds)
	{
	}

	internal override float Spacing()
	{
		return 0f;
	}

	internal override PointF Center()
	{
		RectangleF bounds = Bounds();
		return new PointF(bounds.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Indent()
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

	/// <summary>
	/// Each enumerated item is a DictionaryEntry of a StyleKey and its int, not a child element.
	/// </summary>
	public override IEnumerator GetEnumerator()
	{
		return StyleTable().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// The group is not its own cursor: MoveNext, Reset and Current all throw, so callers must go
	/// through GetEnumerator.
	/// </summary>
	public override bool MoveNext()
	{
		throw new InvalidOperationException();
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException();
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	internal override void Visit(RenderContext context)
	{
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException on a key that is already present, so each StyleKey
	/// can be registered only once.
	/// </summary>
	internal void Register(StyleKey key, int value)
	{
		StyleTable().Add(key, value);
	}

	internal StyleSet Styles()
	{
		return styleSet;
	}

	internal void SetStyles(StyleSet styles)
	{
		styleSet = styles;
	}

	internal override bool IsEmpty()
	{
		return false;
	}

	public override object Current
	{
		get { throw new InvalidOperationException(); }
	}

	internal override float Rotation()
	{
		return 0f;
	}

	internal override bool IsHidden()
	{
		return false;
	}

	internal Hashtable StyleTable()
	{
		return registry;
	}
}
