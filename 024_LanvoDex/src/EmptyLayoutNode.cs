/*
 * Stands in as a layout node that returns fixed, neutral values: zero or empty geometry, empty
 * text, a scale of 1 and undefined font style. Its setters and ApplyStyle do nothing. Using it as
 * a collection or an enumerator throws InvalidOperationException. The explicit interface members
 * forward to the overrides, so calls through IEnumerable or IEnumerator throw as well.
 */
using System;
using System.Collections;

internal partial class EmptyLayoutNode : spr⃖, IEnumerable, IEnumerator
{
	internal override System.Drawing.PointF Origin()
	{
		return qwg;
	}

	/// <summary>
	/// The point is ignored, so Origin() and Anchor() keep returning the shared static qwg.
	/// </summary>
	internal override void Origin(System.Drawing.PointF origin)
	{
	}

	internal override System.Drawing.RectangleF Bounds()
	{
		return qwh;
	}

	internal override void ApplyStyle(RenderContext context)
	{
	}

	internal override string Label()
	{
		return "";
	}

	internal override System.Drawing.RectangleF ClipBounds()
	{
		return System.Drawing.Rectangle.Empty;
	}

	internal override void Bounds(System.Drawing.RectangleF bounds)
	{
	}

	internal override float Offset()
	{
		return 0;
	}

	internal override System.Drawing.PointF Anchor()
	{
		return qwg;
	}

	internal override float Scale()
	{
		return 1.0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override float Thickness()
	{
		return 0;
	}

	public override IEnumerator GetEnumerator()
	{
		// Each enumeration member uses its own message prefix followed by ToString(), so the
		// message shows which member was called.
		throw new InvalidOperationException("socc" + ToString());
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException("soce" + ToString());
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException("socd" + ToString());
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	internal override bool IsEmpty()
	{
		return false;
	}

	public override object Current()
	{
		throw new InvalidOperationException("sock" + ToString());
	}

	internal override float Depth()
	{
		return 0;
	}

	internal override bool IsClipped()
	{
		return false;
	}

	internal override string Content()
	{
		return "";
	}

	static EmptyLayoutNode()
	{
		// Both shared fields hold their type's default, which every instance returns unchanged
		// because the setters discard their input.
		qwg = default;
		qwh = default;
	}
}
