/*
 * Element with no geometry or content. Location and Offset are zero points, Bounds is an empty
 * rectangle, Width and Height are 0, scale is 1, rotation is 0, style is Undefined, both strings
 * are empty, and the element is neither visible nor selected. Its setters do nothing. Every
 * enumeration member throws InvalidOperationException, whether it is reached through the sprὨ
 * overrides or through the explicit IEnumerable and IEnumerator implementations.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ShapeElement : sprὨ, IEnumerable, IEnumerator
{
	[SpecialName]
	internal override PointF Location()
	{
		return defaultPointF;
	}

	/// <summary>
	/// The value is discarded, so Location keeps returning the shared default point.
	/// </summary>
	[SpecialName]
	internal override void Location(PointF value)
	{
	}

	[SpecialName]
	internal override RectangleF Bounds()
	{
		return defaultRectangle;
	}

	/// <summary>
	/// The parent is ignored; no link to it is kept.
	/// </summary>
	internal override void SetParent(sprᰭ parent)
	{
	}

	[SpecialName]
	internal override string Label()
	{
		return "";
	}

	[SpecialName]
	internal override float Width()
	{
		return 0f;
	}

	[SpecialName]
	internal override PointF Offset()
	{
		return defaultPointF;
	}

	[SpecialName]
	internal override float ScaleFactor()
	{
		return 1f;
	}

	[SpecialName]
	internal override FontStyle Style()
	{
		return FontStyle.Undefined;
	}

	[SpecialName]
	internal override float Rotation()
	{
		return 0f;
	}

	public override IEnumerator GetEnumerator()
	{
		// The message quotes ToString() so the failing element can be identified.
		throw new InvalidOperationException("元素\"" + ToString() + "\"不支持此操作。");
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		// The cast routes the interface call to the public override, so both paths throw the same
		// exception.
		return ((sprὨ)this).GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("元素\"" + ToString() + "\"不支持此操作。");
	}

	bool IEnumerator.MoveNext()
	{
		return ((sprὨ)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException("元素\"" + ToString() + "\"不支持此操作。");
	}

	void IEnumerator.Reset()
	{
		((sprὨ)this).Reset();
	}

	[SpecialName]
	internal override bool IsVisible()
	{
		return false;
	}

	[SpecialName]
	public override object Current()
	{
		throw new InvalidOperationException("元素\"" + ToString() + "\"不支持此操作。");
	}

	[SpecialName]
	internal override float Height()
	{
		return 0f;
	}

	[SpecialName]
	internal override bool IsSelected()
	{
		return false;
	}

	[SpecialName]
	internal override string Text()
	{
		return "";
	}

	/// <summary>
	/// Sets the shared defaults that Location, Offset and Bounds return.
	/// </summary>
	static ShapeElement()
	{
		defaultPointF = default(PointF);
		defaultRectangle = default(RectangleF);
	}
}
