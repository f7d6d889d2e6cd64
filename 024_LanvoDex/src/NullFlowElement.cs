/*
 * A placeholder flow element with no content. Its points and bounds are shared default values, its
 * sizes are zero, its text and font name are empty, and its font style is Undefined. Render and
 * SetStart do nothing. HasContent returns false, and the enumeration members throw
 * InvalidOperationException, so callers must check HasContent before iterating.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class NullFlowElement : FlowElement, IEnumerable, IEnumerator
{
	[SpecialName]
	internal override PointF GetStart()
	{
		return emptyPoint;
	}

	[SpecialName]
	internal override void SetStart(PointF value)
	{
	}

	[SpecialName]
	internal override RectangleF GetBounds()
	{
		return emptyBounds;
	}

	internal override void Render(LayoutContext context)
	{
	}

	[SpecialName]
	internal override string GetText()
	{
		return "";
	}

	[SpecialName]
	internal override float GetWidth()
	{
		return 0f;
	}

	[SpecialName]
	internal override PointF GetEnd()
	{
		return emptyPoint;
	}

	[SpecialName]
	internal override float GetScale()
	{
		// Scale is 1 rather than 0, so values multiplied by it stay unchanged.
		return 1f;
	}

	[SpecialName]
	internal override FontStyle GetFontStyle()
	{
		return FontStyle.Undefined;
	}

	[SpecialName]
	internal override float GetHeight()
	{
		return 0f;
	}

	public override IEnumerator GetEnumerator()
	{
		// The message appends ToString() so the failing element can be identified.
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4) + ToString());
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		// The explicit interface members forward to the virtual overrides, so both call paths
		// throw in the same way.
		return ((FlowElement)this).GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 5) + ToString());
	}

	bool IEnumerator.MoveNext()
	{
		return ((FlowElement)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 6) + ToString());
	}

	void IEnumerator.Reset()
	{
		((FlowElement)this).Reset();
	}

	[SpecialName]
	internal override bool HasContent()
	{
		return false;
	}

	[SpecialName]
	public override object GetCurrent()
	{
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 2) + ToString());
	}

	[SpecialName]
	internal override float GetFontSize()
	{
		return 0f;
	}

	[SpecialName]
	internal override bool IsSpace()
	{
		return false;
	}

	[SpecialName]
	internal override string GetFontName()
	{
		return "";
	}

	static NullFlowElement()
	{
		// Both fields are set once to zero values and shared by every instance.
		emptyPoint = default(PointF);
		emptyBounds = default(RectangleF);
	}
}
