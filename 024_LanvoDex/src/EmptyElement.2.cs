/*
 * Stands in for an element with no content. Geometry getters return a zero location and bounds,
 * text getters return empty strings, and numeric getters return zero except Scale, which is one.
 * Enabled and Visible are false. Location writes and Apply do nothing, so callers can handle it
 * like any other element without effect. Enumeration and Tag are not supported: the overrides
 * throw InvalidOperationException, and the explicit IEnumerable and IEnumerator members forward to
 * those overrides, so a foreach over this element throws as well.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal partial class EmptyElement : Element, System.Collections.IEnumerable, System.Collections.IEnumerator
{
	/// <summary>
	/// Every instance returns the one static location set in the static constructor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF get_Location()
	{
		return EmptyElement.emptyLocation;
	}

	/// <summary>
	/// Discards the value, so Location stays at the shared empty point.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override void set_Location(PointF A_0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override RectangleF get_Bounds()
	{
		return EmptyElement.emptyBounds;
	}

	internal override void Apply(ElementContext A_0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string get_Title()
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float get_Spacing()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PointF get_Origin()
	{
		return EmptyElement.emptyLocation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float get_Scale()
	{
		return 1f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle get_Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float get_Margin()
	{
		return 0f;
	}

	public override System.Collections.IEnumerator GetEnumerator()
	{
		// The message is the text returned by PdfNamedAction.b followed by this element's
		// ToString().
		throw new InvalidOperationException(PdfNamedAction.b("溏泐洒浔漖氘滚溜漞", 0) + this.ToString());
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		// Casting to Element still dispatches to the override above, so this call throws too.
		return ((Element)this).GetEnumerator();
	}

	public override bool MoveNext()
	{
		throw new InvalidOperationException(PdfNamedAction.b("溏泐洒浔漖氘滚溜漞", 16) + this.ToString());
	}

	bool System.Collections.IEnumerator.MoveNext()
	{
		return ((Element)this).MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.b("溏泐洒浔漖氘滚溜漞", 16) + this.ToString());
	}

	void System.Collections.IEnumerator.Reset()
	{
		((Element)this).Reset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool get_Enabled()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object get_Tag()
	{
		throw new InvalidOperationException(PdfNamedAction.b("溏泐洒浔漖氘滚溜漞", 4) + this.ToString());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float get_Padding()
	{
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool get_Visible()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string get_Caption()
	{
		return "";
	}

	static EmptyElement()
	{
		emptyLocation = default(PointF);
		emptyBounds = default(RectangleF);
	}
}
